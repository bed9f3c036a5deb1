namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// This is the method signature for a command without a parameter.
    /// </summary>
    public delegate void CommandDelegate();
}

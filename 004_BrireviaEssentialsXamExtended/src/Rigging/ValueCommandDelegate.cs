namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// This is the method signature for a command that accepts a parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="value">The strongly typed instance of the value.</param>
    public delegate void ValueCommandDelegate<T>(T value);
}

// Stand-in for Syncfusion's avatar ContentType (Syncfusion.Core.XForms).
namespace Syncfusion.XForms.AvatarView
{
    /// <summary>
    /// What an avatar view shows.
    /// </summary>
    public enum ContentType
    {
        AvatarCharacter,
        Custom
    }
}

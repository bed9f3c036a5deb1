// Stand-in for Syncfusion's AvatarCharacter (Syncfusion.Core.XForms): the stock avatars the code picks.
namespace Syncfusion.XForms.AvatarView
{
    /// <summary>
    /// A stock avatar picture.
    /// </summary>
    public enum AvatarCharacter
    {
        Avatar8,
        Avatar17,
        Avatar20
    }
}

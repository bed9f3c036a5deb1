// Stand-in for FormsControls.Base's AnimationSubtype.
namespace FormsControls.Base
{
    /// <summary>
    /// The direction of a page animation.
    /// </summary>
    public enum AnimationSubtype
    {
        Default,
        FromRight,
        FromBottom
    }
}

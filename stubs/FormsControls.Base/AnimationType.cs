// Stand-in for FormsControls.Base's AnimationType.
namespace FormsControls.Base
{
    /// <summary>
    /// The kind of a page animation.
    /// </summary>
    public enum AnimationType
    {
        Add,
        Fade,
        Move,
        Present,
        Push,
        Slide,
        SlideInOverlay,
        SlideOnTop,
        Translation
    }
}

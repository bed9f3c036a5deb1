// Stand-in for FormsControls.Base's SlidePageAnimation: the animation for a page that slides in, kept as values.
namespace FormsControls.Base
{
    /// <summary>
    /// The animation for a page that slides in.
    /// </summary>
    public class SlidePageAnimation : IPageAnimation
    {
        /// <inheritdoc />
        public AnimationDuration Duration { get; set; }

        /// <inheritdoc />
        public AnimationSubtype Subtype { get; set; }

        /// <inheritdoc />
        public AnimationType Type { get; set; }
    }
}

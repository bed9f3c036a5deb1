// Stand-in for FormsControls.Base's LandingPageAnimation: the animation for the first page shown, kept as values.
namespace FormsControls.Base
{
    /// <summary>
    /// The animation for the first page shown.
    /// </summary>
    public class LandingPageAnimation : IPageAnimation
    {
        /// <inheritdoc />
        public AnimationDuration Duration { get; set; }

        /// <inheritdoc />
        public AnimationSubtype Subtype { get; set; }

        /// <inheritdoc />
        public AnimationType Type { get; set; }
    }
}

// Stand-in for FormsControls.Base's IPageAnimation: what a page animation says about itself.
namespace FormsControls.Base
{
    /// <summary>
    /// A page animation.
    /// </summary>
    public interface IPageAnimation
    {
        /// <summary>
        /// How long the animation runs.
        /// </summary>
        AnimationDuration Duration { get; set; }

        /// <summary>
        /// The direction of the animation.
        /// </summary>
        AnimationSubtype Subtype { get; set; }

        /// <summary>
        /// The kind of animation.
        /// </summary>
        AnimationType Type { get; set; }
    }
}

// Stand-in for FormsControls.Base's AnimationDuration.
namespace FormsControls.Base
{
    /// <summary>
    /// How long a page animation runs.
    /// </summary>
    public enum AnimationDuration
    {
        Default,
        XShort,
        Fastest,
        Short,
        Medium,
        Normal,
        Long,
        Slow
    }
}

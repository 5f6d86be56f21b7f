namespace CALRIFEN.Framwork.utils
{
    /// <summary>
    /// The phases of EventPhase as an enum.
    /// </summary>
    public enum SubjectPhase : uint
    {
        CAPTURING_PHASE = EventPhase.CAPTURING_PHASE,
        AT_TARGET = EventPhase.AT_TARGET,
        BUBBLING_PHASE = EventPhase.BUBBLING_PHASE
    }
}

/*
 * Phase codes that Message and Subject compare: capturing 1, at target 2, bubbling 3.
 */
namespace CALRIFEN.Framwork.utils
{
    public class EventPhase
    {
        public const uint AT_TARGET = 2;
        public const uint BUBBLING_PHASE = 3;
        public const uint CAPTURING_PHASE = 1;
    }
}

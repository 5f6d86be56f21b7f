/*
 * Holds one shared string constant for the completion message type.
 */
namespace CALRIFEN.Framwork.utils
{
    public class CMessageName
    {
        public const string COMPLETE = "complete";
    }
}

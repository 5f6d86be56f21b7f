/*
 * Lists ten connection states as fixed integer values from 0 to 9.
 */
namespace BestHTTP
{
    internal enum HTTPConnectionStates
    {
        Initial = 0,
        Processing = 1,
        Redirected = 2,
        Upgraded = 3,
        WaitForProtocolShutdown = 4,
        WaitForRecycle = 5,
        Free = 6,
        AbortRequested = 7,
        TimedOut = 8,
        Closed = 9,
    }
}

/*
 * Declares the signature for callbacks that take a single ConnectionBase and return nothing.
 */
namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}

/*
 * Recognizes a socket error whose ErrorCode is 10054, the Windows code for a connection forcibly
 * closed by the remote host.
 */
using System.Net.Sockets;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class SocketExceptionExtensions
{
    public static bool IsRemoteHostClosed(this SocketException sockEx)
    {
        // System.Net.Sockets.SocketException: An existing connection was forcibly closed by the remote host.
        // Windows 
        return sockEx.ErrorCode == 10054;
    }
}

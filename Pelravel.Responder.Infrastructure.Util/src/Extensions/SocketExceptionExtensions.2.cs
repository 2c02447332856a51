/*
 * Tests whether a socket error reports that the remote side reset the connection.
 */
using System.Net.Sockets;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class SocketExceptionExtensions
{
    // WinSockErrors are constants at https://learn.microsoft.com/en-us/windows/win32/winsock/windows-sockets-error-codes-2
    //
    // /* 
    //  * * All Windows Sockets error constants are biased by WSABASEERR from the "normal" error codes. 
    //  * */
    // #define WSABASEERR              10000
    // /* 
    //  * * Windows Sockets definitions of regular Microsoft C error constants 
    //  * */
    // #define WSAECONNRESET           (WSABASEERR+54) // ECONNRESET
    public static bool IsRemoteHostClosed(this SocketException sockEx)
    {
        // Only the exact code 10054 gives true; every other socket error, including other
        // connection failures, gives false.
        return sockEx.ErrorCode == 10054;
    }
}

/*
 * Finds a free loopback TCP port: binding to port 0 makes the OS pick one, which is read back and
 * released.
 */
using System.Net;
using System.Net.Sockets;

namespace Pelravel.Responder.Infrastructure.Comms
{
    public class CommsUtils
    {
        public static int FreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

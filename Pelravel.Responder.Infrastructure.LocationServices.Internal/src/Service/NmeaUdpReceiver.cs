using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

/// <summary>
/// A builder for receiving UDP packets containing NMEA data from a mock location server
/// </summary>
public class NmeaUdpReceiver {
    private readonly ILogger _logger;
    private readonly int _listenPort;
    private readonly UdpClient _udpClient = new();
    private readonly BlockingStream _stream = new(1024);
    private readonly CancellationTokenSource _cts = new();
    private readonly object _lock = new();
    private bool _hasReceivedData;

    /// <summary>
    /// Initializes a new instance of the <see cref="NmeaUdpReceiver" /> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="listenPort">The listen port to listen to for UDP data.</param>
    public NmeaUdpReceiver(ILogger logger, int listenPort) {
        _logger = logger;
        _listenPort = listenPort;
    }

    /// <summary>
    /// The port that this instance is listening for.
    /// </summary>
    /// <value>
    /// The listen port.
    /// </value>
    public int ListenPort => _listenPort;

    /// <summary>
    /// A stream of NMEA results
    /// </summary>
    /// <returns></returns>
    public BlockingStream Stream => _stream;

    /// <summary>
    /// Returns whether any data has been received by the UDP receiver.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has received data; otherwise, <c>false</c>.
    /// </value>
    public bool HasReceivedData {
        get {
            lock (_lock) {
                return _hasReceivedData;
            }
        }
        private set {
            lock (_lock) {
                _hasReceivedData = value;
            }
        }
    }

    /// <summary>
    /// Starts receiving packets
    /// </summary>
    public void StartReceive() {
        _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        _udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, _listenPort));
        Task.Run(ReceivePackets, _cts.Token);
    }

    void ReceivePackets() {
        IPEndPoint remoteEndPoint = new(IPAddress.Any, 0);
        const string operationName = "Starting receiving UDP data";
        bool firstPacket = true;
        using (_logger.BeginScope(operationName)) {
            while (!_cts.IsCancellationRequested) {
                try {
                    byte[] receiveBytes = _udpClient.Receive(ref remoteEndPoint);
                    if (firstPacket) {
                        HasReceivedData = true;
                        firstPacket = false;
                    }

                    _stream.Write(receiveBytes, 0, receiveBytes.Length);
                }
                catch (Exception e) {
                    _logger.LogError(e, "Error receiving UDP data");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Cancels the receiving thread, if started, the disposable resources
    /// </summary>
    public void StopReceive() {
        _cts?.Cancel();
        _udpClient?.Dispose();
        _stream?.Dispose();
        HasReceivedData = false;
    }
}

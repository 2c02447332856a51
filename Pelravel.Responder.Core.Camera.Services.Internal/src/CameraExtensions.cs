/*
 * Converts gateway stream records into camera streams and builds the service and web socket URLs
 * from either a full URL or a bare host name. Stream conversion uses only the first source of each
 * stream. URL building keeps the scheme and port of a full URL, while a bare host name gets secure
 * schemes and default ports.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public static class CameraExtensions
{
    public static IReadOnlyList<ICameraStream> ToCameraStreams(this ICollection<Stream> streams)
    {
        var result = new List<ICameraStream>();

        // A null collection gives an empty list rather than null.
        if (streams == null)
        {
            return result;
        }

        // Streams with no sources, or whose first source is null, are skipped, so the result can
        // be shorter than the input.
        foreach (var stream in streams.Where(x => x.Sources != null))
        {
            var source = stream.Sources.FirstOrDefault();
            if (source != null)
            {
                var newStream = source.ToCameraStream(stream);
                result.Add(newStream);
            }
        }
        return result;
    }

    public static CameraStream ToCameraStream(this VideoSource source, Stream stream)
    {
        // new Uri throws when Location is null or not an absolute URI, and that stops the whole
        // list conversion.
        var newStream = new CameraStream
        {
            Position = stream.CameraLocation.GetPositionLabel(),
            Uri = new Uri(source.Location),
            MediaType = source.Kind.ToCameraStreamMediaType()
        };

        return newStream;
    }

    public static CameraStreamMediaType ToCameraStreamMediaType(this VideoSourceKind? kind)
    {
        // A null kind or any other kind falls back to Live.
        return kind switch
        {
            VideoSourceKind.Live => CameraStreamMediaType.Live,
            VideoSourceKind.DVR => CameraStreamMediaType.DVR,
            _ => CameraStreamMediaType.Live,
        };
    }

    public static (string serviceUrl, string websocketUrl) GenerateUrls(this string hostOrServiceUrl)
    {
        if (string.IsNullOrEmpty(hostOrServiceUrl))
        {
            throw new ArgumentException("Host or service URL must be provided", nameof(hostOrServiceUrl));
        }

        if (Uri.TryCreate(hostOrServiceUrl, UriKind.Absolute, out var uri))
        {
            var serviceUrl = uri.AbsoluteUri;
            var webSocketUrl = CreateWebSocketUrl(uri.Host, uri.Scheme == "https", uri.Port);
            return (serviceUrl, webSocketUrl);
        }

        if (Uri.CheckHostName(hostOrServiceUrl) != UriHostNameType.Unknown)
        {
            var serviceUrl = CreateServiceUrl(hostOrServiceUrl);
            var webSocketUrl = CreateWebSocketUrl(hostOrServiceUrl);

            return (serviceUrl, webSocketUrl);
        }

        throw new ArgumentException("Host or service URL must be valid service URL or hostname", nameof(hostOrServiceUrl));
    }

    // https://{host}/ExternalView/api/v1/
    private static string CreateServiceUrl(string host, bool useTls = true, int? port = null)
    {
        var builder = new UriBuilder(useTls ? "https" : "http", host)
        {
            Port = port ?? -1,
            Path = "/ExternalView/api/v1/"
        };

        return builder.Uri.AbsoluteUri;
    }

    // wss://{host}/ExternalView/ws
    private static string CreateWebSocketUrl(string host, bool useTls = true, int? port = null)
    {
        var builder = new UriBuilder(useTls ? "wss" : "ws", host)
        {
            Port = port ?? -1,
            Path = "/ExternalView/ws"
        };

        return builder.Uri.AbsoluteUri;
    }
}

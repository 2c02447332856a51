/*
 * A file read from the gateway: its status, headers and body stream. Disposing it closes the
 * stream and the reply it came from.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Evidence
{
    public class FileResponse : System.IDisposable
    {
        private readonly System.IDisposable _response;

        public FileResponse(int statusCode, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.IO.Stream stream, System.IDisposable response)
        {
            StatusCode = statusCode;
            Headers = headers;
            Stream = stream;
            _response = response;
        }

        public int StatusCode { get; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; }

        public System.IO.Stream Stream { get; }

        public bool IsPartial => StatusCode == 206;

        public void Dispose()
        {
            Stream.Dispose();
            _response.Dispose();
        }
    }
}

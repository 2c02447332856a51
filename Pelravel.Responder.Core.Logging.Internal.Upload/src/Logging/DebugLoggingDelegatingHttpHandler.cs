/*
 * Passes each HTTP request to the inner handler, formatting the request line and body before
 * sending and the response line and body afterwards for debug output. Reading both contents as
 * strings buffers them.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Logging
{
    public class DebugLoggingDelegatingHttpHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken
        )
        {
            Log("Request:");
            Log(request.ToString());
            if (request.Content != null)
            {
                Log(await request.Content.ReadAsStringAsync());
            }

            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

            Log("Response:");
            Log(response.ToString());
            if (response.Content != null)
            {
                string responseString = await response.Content.ReadAsStringAsync();
                Log(responseString);
            }

            return response;
        }

        /// <summary>
        /// The body is empty, so every message built above is discarded.
        /// </summary>
        private void Log(string message)
        {
        }
    }
}

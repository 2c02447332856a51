using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Logging
{
    public class DebugLoggingDelegatingHttpHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Log("Request:");
            Log(request.ToString());
            if (request.Content != null)
            {
                Log(await request.Content.ReadAsStringAsync());
            }

            var response = await base.SendAsync(request, cancellationToken);

            Log("Response:");
            Log(response.ToString());
            if (response.Content != null)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                Log(responseContent);
            }

            return response;
        }

        private void Log(string message)
        {
        }
    }
}

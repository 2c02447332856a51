/*
 * Fetches a form for temporary, read-only use without touching stored forms. The gateway call runs
 * inside the user session service with ensureOnline set. The response goes to the form factory's
 * CreateTemporary, and any failure is logged and gives null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Factory;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;

public class TemporaryFormDownloader : ITemporaryFormDownloader
{
    private readonly ILogger<TemporaryFormDownloader> _logger;
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly IUserSessionService _sessionService;
    private readonly IFormFactory _formFactory;

    public TemporaryFormDownloader(ILogger<TemporaryFormDownloader> logger, IFactory<IRecordsClient> clientFactory, IUserSessionService sessionService, IFormFactory formFactory)
    {
        _logger = logger;
        _clientFactory = clientFactory;
        _sessionService = sessionService;
        _formFactory = formFactory;
    }

    /// <summary>
    /// Each access creates a new records client, so every download uses a fresh one.
    /// </summary>
    private IRecordsClient Client => _clientFactory.Create();

    /// <summary>
    /// Returns null on any failure, whether in the session, the gateway call or form creation, so
    /// callers must handle null rather than catch exceptions.
    /// </summary>
    public async Task<IForm?> DownloadTemporaryFormAsync(string ccRmsName, string id)
    {
        try
        {
            var formResponse = await DownloadFormInSessionAsync(ccRmsName, id);
            return _formFactory.CreateTemporary(formResponse);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to download temporary {ccRmsName} form id {formId}", ccRmsName, id);
            return null;
        }
    }

    private async Task<FormResponse> DownloadFormInSessionAsync(string ccRmsName, string id)
    {
        // The workflow argument is left at its default, and the cancellation token comes from the
        // session service rather than from the caller.
        var response = await _sessionService.RunInSessionAsync(
            token => Client.GetFormV3Async(ccRmsName, id, default, "3.0.0", token));

        return response.Result;
    }
}

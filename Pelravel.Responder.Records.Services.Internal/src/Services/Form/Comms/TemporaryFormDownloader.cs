/*
 * Fetches one form from the records gateway inside a user session and turns it into a temporary
 * form through the form factory, without touching any form repository. Any exception, whether from
 * the session call, the download or the factory, is logged with category and id and becomes a null
 * result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Factory;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;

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
	/// Each read builds a new client from the factory, so every download uses a fresh one.
	/// </summary>
	private IRecordsClient Client => _clientFactory.Create();

	public async Task<IForm?> DownloadTemporaryFormAsync(string category, string id)
	{
		try
		{
			var formDto = await DownloadFormInSessionAsync(category, id);
			return _formFactory.CreateTemporary(formDto);
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Failed to download temporary {category} form id {formId}", category, id);
			return null;
		}
	}
			
	/// <summary>
	/// Runs the gateway call through the session service with a fixed version string and the flag
	/// true, then unwraps the response's Result, which may be null.
	/// </summary>
	private async Task<Core.GatewayClients.Generated.Records.Form?> DownloadFormInSessionAsync(string category, string id) =>
		(await _sessionService.RunInSessionAsync(token => Client.GetFormAsync(category, id, "2.0.0", token), true)).Result;
}

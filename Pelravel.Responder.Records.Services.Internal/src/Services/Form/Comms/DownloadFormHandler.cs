/*
 * Turns download events for a form into calls on the form repository, one event per method, with
 * nothing stored or checked here. Pending, download-error and expiry events go through
 * UpdateOrIgnoreAsync with a lambda applied to the stored form. A downloaded DTO is passed whole
 * to UpdateFromServerAsync. Both access denial and server deletion end in DeletedFromServerAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Internal.Distribution;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Repository;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;

public class DownloadFormHandler : IDownloadFormHandler
{
	private readonly ISavedFormRepository _storage;
	private readonly IFormRepository _forms;
			
	public DownloadFormHandler(ISavedFormRepository storage, IFormRepository forms)
	{
		_storage = storage;
		_forms = forms;
	}

	public async Task OnPendingFormDownloadAsync(string id, CancellationToken cancellationToken) =>
		await _forms.UpdateOrIgnoreAsync(id, form => form.PendingUpdate(), cancellationToken);

	public async Task OnErrorDownloadingAsync(string id, CancellationToken cancellationToken) =>
		await _forms.UpdateOrIgnoreAsync(id, form => form.ErrorDownloadingUpdate(), cancellationToken);

	public async Task HandleDownloadedFormAsync(Form formDto, CancellationToken cancellationToken) =>
		await _forms.UpdateFromServerAsync(formDto, cancellationToken);

	/// <summary>
	/// Access denial is passed on exactly as a server delete is, through the same repository call.
	/// </summary>
	public async Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken) =>
		await _forms.DeletedFromServerAsync(id, cancellationToken);

	public async Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken) =>
		await _forms.DeletedFromServerAsync(id, cancellationToken);

	/// <summary>
	/// Not async: the repository's task is returned directly, so an exception thrown before that
	/// task exists reaches the caller at once rather than when it awaits. A null expiryDate is
	/// passed on unchanged.
	/// </summary>
	public Task HandleFormExpiryAsync(string id, DateTimeOffset? expiryDate, CancellationToken cancellationToken) =>
		_forms.UpdateOrIgnoreAsync(id, form => form.SetFormExpiryDate(expiryDate), cancellationToken);

	/// <summary>
	/// Adds nothing but the await around the repository's wait for this id, honouring the caller's
	/// token.
	/// </summary>
	public async Task WaitUntilSaved(string id, CancellationToken cancellationToken)
	{
		await _forms.WaitUntilSavedAsync(id, cancellationToken);
	}
}

/*
 * Turns form download events into updates on the form repository. A pending or failed download
 * marks the matching local form. A downloaded response is merged in from the server copy. Access
 * denial and server deletion both remove the local form. Each method only forwards to the
 * repository and keeps no state of its own.
 */
using Pelravel.Responder.App.Services.Internal.Records.Distribution;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;

public class DownloadFormHandler : IDownloadFormHandler
{
    private readonly ISavedFormRepository _storage;
    private readonly IFormRepository _forms;

    public DownloadFormHandler(ISavedFormRepository storage, IFormRepository forms)
    {
        _storage = storage;
        _forms = forms;
    }

    /// <summary>
    /// The workflow is captured from inside the update callback. If the repository ignores the id
    /// and never runs the callback, the method returns null.
    /// </summary>
    public async Task<Workflow?> OnPendingFormDownloadAsync(string id, CancellationToken cancellationToken)
    {
        Workflow? workflow = null;

        await _forms.UpdateOrIgnoreAsync(id, form =>
        {
            workflow = form.NotifyUpdatePending();
        }, cancellationToken);
        
        return workflow;
    }

    public async Task OnErrorDownloadingAsync(string id, CancellationToken cancellationToken)
    {
        await _forms.UpdateOrIgnoreAsync(id,
            form => { form.ErrorDownloadingUpdate(); }, cancellationToken);
    }

    public async Task HandleDownloadedFormAsync(FormResponse formResponse, CancellationToken cancellationToken)
    {
        await _forms.UpdateFromServerAsync(formResponse, cancellationToken);
    }

    /// <summary>
    /// Handled exactly like a server delete: once access is denied, the local form is removed
    /// through the same repository call.
    /// </summary>
    public async Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken)
    {
        await _forms.DeletedFromServerAsync(id, cancellationToken);
    }

    public async Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken)
    {
        await _forms.DeletedFromServerAsync(id, cancellationToken);
    }

    /// <summary>
    /// Lets a caller wait until the repository has finished saving the form with this id.
    /// </summary>
    public async Task WaitUntilSaved(string id, CancellationToken cancellationToken)
    {
        await _forms.WaitUntilSavedAsync(id, cancellationToken);
    }
}

/*
 * Keeps a form's save queued as a retryable background task. Initialize stores the form and
 * subscribes to its save and delete status events, and each change re-checks the form. A form that
 * needs saving marks the task pending, while a deleted form detaches both handlers and makes the
 * task obsolete. TryExecuteAsync saves the form and maps the outcome onto whether the base task
 * should try again.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.PendingTasks;

public class SaveFormPendingTask : BasePendingTask, IParameterized<IFormInternal>
{
    private IFormInternal _form;

    public SaveFormPendingTask(ILogger<SaveFormPendingTask> logger) : base(logger)
    {
    }

    public void Initialize(IFormInternal form)
    {
        _form = form;
        _form.SaveStatusChanged += OnStatusChanged;
        _form.DeleteStatusChanged += OnStatusChanged;
        // Evaluates the current state at once, so a form that already needs saving becomes pending
        // without waiting for an event.
        OnStatusChanged(form, EventArgs.Empty);
    }

    private void OnStatusChanged(object source, EventArgs args)
    {
        if (_form.IsDeleted())
        {
            Finish();
            return;
        }

        if (_form.RequiresSave())
        {
            SetPending(true);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        var saveResult = await _form.SaveAsync();
        return saveResult switch
        {
            SaveResultStatus.Saved or SaveResultStatus.NotSaved => ExecutionResult.DontTryAgain,
            SaveResultStatus.TemporaryError or SaveResultStatus.Error => ExecutionResult.TryAgain,
            _ => throw new ArgumentOutOfRangeException(),

        };
    }

    private void Finish()
    {
        _form.SaveStatusChanged -= OnStatusChanged;
        _form.DeleteStatusChanged -= OnStatusChanged;
        SetObsolete();
    }
}

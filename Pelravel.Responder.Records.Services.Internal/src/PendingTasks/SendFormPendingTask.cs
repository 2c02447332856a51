/*
 * A pending task that keeps a form sent. It listens to the form's save, send and delete status
 * events and marks itself pending whenever the form needs sending. When run, it sends the form and
 * treats partial failures as Failed. Once the form is deleted, it unsubscribes and marks itself
 * obsolete.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.PendingTasks;

public class SendFormPendingTask : BasePendingTask, IParameterized<IFormInternal>
{
    private IFormInternal _form = null!;

    public SendFormPendingTask(ILogger<SendFormPendingTask> logger) : base(logger)
    {
    }

    public void Initialize(IFormInternal form)
    {
        _form = form;

        _form.SaveStatusChanged += OnStatusChanged;
        _form.SendStatusChanged += OnStatusChanged;
        _form.DeleteStatusChanged += OnStatusChanged;

        // The current state is checked right away, so a form that already needs sending, or is
        // already deleted, is handled without waiting for an event.
        OnStatusChanged(_form, EventArgs.Empty);
    }

    private void OnStatusChanged(object source, EventArgs args)
    {
        if (_form.IsDeleted())
        {
            Finish();
            return;
        }

        if (_form.RequiresSend(out var forceHigherPriority))
        {
            if (forceHigherPriority)
            {
                // Priority is only ever raised here. It drops back to Normal only after a send
                // that succeeds or fails critically.
                SetPriority(PendingTaskPriority.High);
            }

            SetPending(true);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        var updateStatus = await _form.SendAsync(cancellationToken);

        if (updateStatus.IsSuccessOrCriticalFailure())
        {
            SetPriority(PendingTaskPriority.Normal);
            return ExecutionResult.Success;
        }

        return ExecutionResult.Failed;
    }

    private void Finish()
    {
        _form.SaveStatusChanged -= OnStatusChanged;
        _form.SendStatusChanged -= OnStatusChanged;
        _form.DeleteStatusChanged -= OnStatusChanged;

        SetObsolete();
    }
}

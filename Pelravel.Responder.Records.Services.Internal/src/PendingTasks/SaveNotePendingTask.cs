/*
 * Keeps a note's save queued as a retryable background task, saving through the injected
 * INoteSaver. Initialize must run before execution: it stores the note, subscribes to its save and
 * delete status events and evaluates the current state once. Each change marks the task pending
 * when the note needs saving. A confirmed delete detaches both handlers and marks the task
 * obsolete.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Note;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Saver;
using Pelravel.Responder.Records.Services.Model;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.PendingTasks;

public class SaveNotePendingTask : BasePendingTask, IParameterized<INoteInternal>
{
    private INoteInternal _note;
    private readonly INoteSaver _saver;

    public SaveNotePendingTask(ILogger<SaveNotePendingTask> logger, INoteSaver saver) : base(logger)
    {
        _saver = saver;
    }

    public void Initialize(INoteInternal note)
    {
        _note = note;
        _note.SaveStatusChanged += OnStatusChanged;
        _note.DeleteStatusChanged += OnStatusChanged;
        OnStatusChanged(_note, EventArgs.Empty);
    }

    private void OnStatusChanged(object source, EventArgs args)
    {
        // Only a Confirmed delete status ends the task; any other delete status goes straight to
        // the save check.
        if (_note.DeleteStatus == DeleteStatus.Confirmed)
        {
            Finish();
        }

        if (_note.RequiresSave())
        {
            SetPending(true);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        var saveResult = await _note.SaveAsync(_saver, cancellationToken);
        // Saved and NotSaved stop further attempts, both error kinds request another try, and any
        // other value throws.
        return saveResult switch
        {
            SaveResultStatus.Saved or SaveResultStatus.NotSaved => ExecutionResult.DontTryAgain,
            SaveResultStatus.TemporaryError or SaveResultStatus.Error => ExecutionResult.TryAgain,
            _ => throw new ArgumentOutOfRangeException(),

        };
    }

    private void Finish()
    {
        _note.SaveStatusChanged -= OnStatusChanged;
        _note.DeleteStatusChanged -= OnStatusChanged;
        SetObsolete();
    }
}

/*
 * Keeps a note's save queued as a background task, driven by the note's own save and delete status
 * events. While a save is required the task is set pending. A deleted note removes the handlers
 * and sets the task obsolete. Running the task saves through the injected saver; success and not
 * required map to success, and both rejections map to not required.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.PendingTasks;

public class SaveNotePendingTask : BasePendingTask, IParameterized<INoteInternal>
{
	private readonly INoteSaver _saver;
	private INoteInternal _note;

	public SaveNotePendingTask(
		ILogger<SaveNotePendingTask> logger,
		INoteSaver saver)
		: base(logger)
	{
		_saver = saver;
	}

	/// <summary>
	/// This must be called before execution. The immediate call queues a note that already needs
	/// saving, without waiting for an event.
	/// </summary>
	public void Initialize(INoteInternal note)
	{
		_note = note;

		_note.SaveStatusChanged += OnStatusChanged;
		_note.DeleteStatusChanged += OnStatusChanged;

		OnStatusChanged(_note, EventArgs.Empty);
	}

	private void OnStatusChanged(object source, EventArgs args)
	{
		if (_note.DeleteStatus == DeleteStatus.Deleted)
		{
			Finish();
		}

		if (_note.RequiresSave())
		{
			SetPending();
		}
	}

	protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
	{
		// The task's cancellation token is passed on to the note's save, together with the
		// injected saver.
		var result = await _note.SaveAsync(_saver, cancellationToken);

		// Any status outside these three throws ArgumentOutOfRangeException.
		return result switch
		{
			SaveResultStatus.Saved or SaveResultStatus.Deleted => ExecutionResult.Success,
			SaveResultStatus.Cancelled => ExecutionResult.Success,
			_ => throw new ArgumentOutOfRangeException(),
		};
	}

	/// <summary>
	/// Removing both handlers stops further status events from reaching this task before it is
	/// marked obsolete.
	/// </summary>
	private void Finish()
	{
		_note.SaveStatusChanged -= OnStatusChanged;
		_note.DeleteStatusChanged -= OnStatusChanged;

		CancelExecutingAndSetObsolete();
	}
}

/*
 * Keeps a form's save queued as a background task until the form is saved, rejected or deleted.
 * Status events from the form's sync manager set the task pending while a save is required. Once
 * the form is deleted, the task unsubscribes and becomes obsolete. Running the task saves the form
 * and maps the outcome.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.PendingTasks;

public class SaveFormPendingTask : BasePendingTask, IParameterized<IFormInternal>
{
	private IFormInternal _form;
	private IFormSyncManager _syncManager;

	public SaveFormPendingTask(ILogger<SaveFormPendingTask> logger)
		: base(logger)
	{
	}

	/// <summary>
	/// This must run before the task executes. The direct call applies the current status, so a
	/// form that already needs saving is queued at once.
	/// </summary>
	public void Initialize(IFormInternal form)
	{
		_form = form;
		_syncManager = form.SyncManager;

		_syncManager.SaveStatusChanged += OnStatusChanged;
		_syncManager.DeleteStatusChanged += OnStatusChanged;

		OnStatusChanged(form, EventArgs.Empty);
	}

	private void OnStatusChanged(object source, EventArgs args)
	{
		// Deletion is checked first, so a deleted form is never set pending again.
		if (_syncManager.IsDeleted())
		{
			Finish();
		}
		else if (_syncManager.RequiresSave())
		{
			SetPending();
		}
	}

	protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
	{
		var result = await _form.SaveAsync();

		// A cancelled save counts as done rather than as a failure, and any other status throws.
		return result switch
		{
			SaveResultStatus.Saved or SaveResultStatus.Deleted => ExecutionResult.Success,
			SaveResultStatus.Cancelled => ExecutionResult.Success,
			_ => throw new ArgumentOutOfRangeException(),
		};
	}

	private void Finish()
	{
		_syncManager.SaveStatusChanged -= OnStatusChanged;
		_syncManager.DeleteStatusChanged -= OnStatusChanged;

		CancelExecutingAndSetObsolete();
	}
}

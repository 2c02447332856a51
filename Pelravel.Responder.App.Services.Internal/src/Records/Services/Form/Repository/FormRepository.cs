/*
 * Keeps forms in a shared collection and gives each one a save task, plus a send task when its
 * form info marks it for upload, on two runners built from settings. A subscription to the
 * collection's change stream attaches event handlers when a form enters and detaches them and
 * disposes the form when it leaves. Because of this, new, stored, server and conflict forms are
 * all wired the same way. The handlers turn form events back into collection calls: refresh on
 * permission or workflow change, re-keying on id change, removal once deleted, and creating or
 * updating a form from a conflict response. Callers see only forms with read permission.
 */
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Context;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Internal.Records.PendingTasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Factory;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;

public class FormRepository : IFormRepository
{
  private readonly ILogger<FormRepository> _logger;
  private readonly IFormFactory _formFactory;
  private readonly IFormCollection _formCollection;

  private readonly IParameterizedFactory<SaveFormPendingTask, IFormInternal> _savePendingTaskFactory;
  private readonly IParameterizedFactory<SendFormPendingTask, IFormInternal> _sendPendingTaskFactory;
  
  private readonly IPendingTaskRunner _savePendingTaskRunner;
  private readonly IPendingTaskRunner _sendPendingTaskRunner;

  /// <summary>
  /// Owns the add/remove wiring; once disposed, forms leaving the collection are neither unhooked
  /// nor disposed here.
  /// </summary>
  private readonly IDisposable _formChanges;
  
  public FormRepository(
    ILogger<FormRepository> logger,
    IFormFactory formFactory,
    IFormCollection formCollection,
    IPendingTaskRunnerFactory pendingTaskRunnerFactory,
    IParameterizedFactory<SaveFormPendingTask, IFormInternal> savePendingTaskFactory,
    IParameterizedFactory<SendFormPendingTask, IFormInternal> sendPendingTaskFactory,
    IOptions<RecordsSettings> settingsOptions)
  {
    _logger = logger;
    _formFactory = formFactory;
    _formCollection = formCollection;
    _savePendingTaskFactory = savePendingTaskFactory;
    _sendPendingTaskFactory = sendPendingTaskFactory;

    var settings = settingsOptions.Value;

    _savePendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SaveRunner);
    _sendPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);
    
    // Subscribed in the constructor so that every form added later by any method gets its handlers
    // attached.
    _formChanges = _formCollection.ConnectToFormChanges()
      .OnItemAdded(OnFormAdded)
      .OnItemRemoved(OnFormRemoved)
      .Subscribe();
  }
  
  public IObservable<IChangeSet<IFormInternal, string>> ConnectToFormChanges()
  {
    // Forms without read permission stay in the collection but are hidden from this stream.
    // Permission changes call Refresh so the filter can check a form again.
    return _formCollection.ConnectToFormChanges().Filter(x => x.MetaData.HasReadPermissions);
  }

  public IFormInternal? GetForm(string id) => _formCollection.GetForm(id);

  public IFormInternal CreateNew(string formType)
  {
    var form = _formFactory.CreateNewForm(formType);
    // Tasks are registered before the form is added, so a form in the collection already has its
    // save task.
    SetupPendingTasks(form);
    
    _formCollection.Add(form);

    return form;
  }
  
  public async Task LoadStoredAsync(SavedForm saved, CancellationToken cancellationToken)
  {
    try
    {
      // The factory delegate builds and wires the form only when the collection invokes it for
      // this id, so tasks are created only for forms actually built.
      await _formCollection.CreateOrIgnoreAsync(saved.FormDto.GetId(), async token =>
      {
        var form = await _formFactory.CreateFromStoredAsync(saved, token);
        
        SetupPendingTasks(form);

        return form;
      }, cancellationToken);
    }
    catch (Exception e)
    {
      // Failures, including cancellation, are logged and not rethrown, so one unreadable stored
      // form does not stop the caller from loading others.
      _logger.LogWarning(e, "Could not load {formName} form {formId} from storage", saved?.FormDto.Meta.FormName, saved?.FormDto.GetId());
    }
  }

  public async Task UpdateFromServerAsync(FormResponse dto, CancellationToken cancellationToken)
  {
    // Unlike stored loading, an existing form is updated in place through LoadFromServer, and
    // exceptions reach the caller.
    await _formCollection.CreateOrUpdateAsync(dto.Form.GetId(), async token =>
    {
      var form = await _formFactory.CreateFromDistributionAsync(dto, token);

      SetupPendingTasks(form);

      return form;
    }, form => form.LoadFromServer(dto), cancellationToken);
  }

  public async Task WaitUntilSavedAsync(string id, CancellationToken cancellationToken)
  {
    await _formCollection.UpdateOrIgnoreAsync(id, (form, token) => form.WaitUntilSavedAsync(token),
      cancellationToken);
  }

  public Task UpdateOrIgnoreAsync(string id, Action<IFormInternal> updater, CancellationToken cancellationToken)
  {
    return _formCollection.UpdateOrIgnoreAsync(id, updater, cancellationToken);
  }

  public Task DeletedFromServerAsync(string id, CancellationToken cancellationToken)
  {
    // The returned flag decides removal: the form is removed only if, after DeletedServer
    // runs, its status is DeletedServer or Deleted.
    return _formCollection.UpdateAndRemoveAsync(id, form =>
    {
      form.DeletedFromServer();
      return form.SyncManager.DeleteStatus is DeleteStatus.DeletedServer or DeleteStatus.Deleted;
    }, cancellationToken);
  }

  public async Task SaveDirtyAndClearAsync(CancellationToken cancellationToken)
  {
    // Ready saves run before the runner and collection are cleared, so dirty forms are written
    // before their tasks are dropped.
    await _savePendingTaskRunner.ExecuteAllReadyAsync(cancellationToken);
    _savePendingTaskRunner.Clear();
    _formCollection.Clear();
  }

  public bool IsDisplayableForm(string? ccRmsName) => _formFactory.IsDisplayableForm(ccRmsName);

  private void SetupPendingTasks(IFormInternal form)
  {
    var savePendingTask = _savePendingTaskFactory.Create(form);
    _savePendingTaskRunner.Add(savePendingTask);

    // Forms not marked for upload get only a save task.
    if (form.FormInfo.UploadToCcRms)
    {
      var sendPendingTask = _sendPendingTaskFactory.Create(form);
      _sendPendingTaskRunner.Add(sendPendingTask);
    }
  }

  private void OnFormAdded(IFormInternal form)
  {
    form.IdUpdated += InternalFormMetaDataOnIdUpdated;
    form.SyncManager.DeleteStatusChanged += FormOnDeleteStatusChanged;
    form.ConflictResponseReceived += FormOnConflicted;
    form.MetaData.PermissionsChanged += FormOnPermissionsChanged;
    form.Workflow.WorkflowStateChanged += FormOnWorkflowStateChanged;
  }

  private void OnFormRemoved(IFormInternal form)
  {
    form.IdUpdated -= InternalFormMetaDataOnIdUpdated;
    form.SyncManager.DeleteStatusChanged -= FormOnDeleteStatusChanged;
    form.ConflictResponseReceived -= FormOnConflicted;
    form.MetaData.PermissionsChanged -= FormOnPermissionsChanged;
    form.Workflow.WorkflowStateChanged -= FormOnWorkflowStateChanged;
    // Forms are disposed here on removal, so a form must not be used after it leaves the
    // collection.
    form.Dispose();
  }

  private void FormOnWorkflowStateChanged(object? sender, EventArgs e)
  {
    // The sender is the workflow, not the form, so the form is reached through workflow.Form;
    // other senders are ignored.
    if (sender is IInternalWorkflow workflow)
    {
      _formCollection.Refresh(workflow.Form);
    }
  }

  private void FormOnPermissionsChanged(object? sender, EventArgs e)
  {
    if (sender is IInternalFormMetaData formMetaData)
    {
      _formCollection.Refresh(formMetaData.Form);
    }
  }

  private void InternalFormMetaDataOnIdUpdated(object? sender, IdEventArgs e)
  {
    if (sender is IFormInternal form)
    {
      // The old id is passed so the collection can move the entry to the form's new id.
      _formCollection.NotifyFormIdChange(e.OldId, form);
    }
  }

  private void FormOnDeleteStatusChanged(object? sender, EventArgs e)
  {
    if (sender is not IFormInternal form) return;

    // Deletion runs through the collection's synchronisation for this id, is not awaited, and with
    // CancellationToken.None is never cancelled.
    _formCollection.RunSynchronisationAsync(form.Id, _ => DeleteAsync(form), CancellationToken.None);
  }

  private Task DeleteAsync(IFormInternal form)
  {
    // The status can change without the form being deleted, so the form is removed only when the
    // sync manager reports it deleted.
    if (form.SyncManager.IsDeleted())
    {
      _formCollection.Remove(form.Id);
    }

    return Task.CompletedTask;
  }

  private void FormOnConflicted(object? sender, FormSendResponseV3 conflictResponse)
  {
    // Keyed by the conflict response's id: a new form is built and wired if none exists, otherwise
    // the existing form is marked through RequiredForConflictResolution.
    _formCollection.CreateOrUpdateForm(conflictResponse.Form.GetId(), () =>
    {
      _logger.LogInformation("Creating form {newFormId} from conflict response", conflictResponse.Form.Meta.DocumentId);
      
      var newForm = _formFactory.CreateFromConflictResponse(conflictResponse);
      
      SetupPendingTasks(newForm);

      return newForm;
    }, form => form.RequiredForConflictResolution());
  }

  public void Dispose()
  {
    _logger.LogInformation("Disposing FormRepository");
    
    // Only the collection subscription is released here.
    _formChanges?.Dispose();
    
    _logger.LogInformation("Disposed FormRepository");
  }
}

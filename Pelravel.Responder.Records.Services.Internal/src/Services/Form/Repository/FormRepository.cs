/*
 * Keeps the in-memory set of forms in step with local storage, server downloads, conflict
 * responses and deletions, giving each form one save task and one send task on separate runners
 * built from the records settings. Every path that creates a form, whether new, loaded from
 * storage, downloaded or built from a conflict response, goes through the form factory and then
 * SetupPendingTasks before the collection holds it. A subscription made in the constructor hooks
 * each form's events when the collection adds it, and unhooks and disposes it when removed.
 * Callers see only forms with read permission, and SaveDirtyAndClearAsync flushes pending saves
 * before everything is dropped.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.Events;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Internal.Context;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.PendingTasks;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Collection;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Factory;
using Pelravel.Responder.Records.Services.Model;
using Microsoft.Extensions.Options;
namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Repository
{
    using Pelravel.Responder.Core.GatewayClients.Generated.Records;

    /// <summary>
    /// Owns the form collection subscription and both task runners, so disposing it ends the event
    /// wiring for the forms it manages.
    /// </summary>
    public class FormRepository : IFormRepository, IDisposable
    {
        private readonly ILogger<FormRepository> _logger;
        private readonly IFormFactory _formFactory;
        private readonly IFormCollection _formCollection;
        private readonly IParameterizedFactory<SaveFormPendingTask, IFormInternal> _savePendingTaskFactory;
        private readonly IParameterizedFactory<SendFormPendingTask, IFormInternal> _sendPendingTaskFactory;
        private readonly IPendingTaskRunner _savePendingTaskRunner;
        private readonly IPendingTaskRunner _sendPendingTaskRunner;
        /// <summary>
        /// Subscription that attaches and detaches per-form event handlers; disposing it stops the
        /// wiring.
        /// </summary>
        private readonly IDisposable _formChanges;

        public FormRepository(
            ILogger<FormRepository> logger,
            IFormFactory formFactory,
            IFormCollection formCollection,
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            IParameterizedFactory<SaveFormPendingTask, IFormInternal> savePendingTaskFactory,
            IParameterizedFactory<SendFormPendingTask, IFormInternal> sendPendingTaskFactory,
            IOptions<RecordsSettings> settingsOptions
        )
        {
            _logger = logger;
            _formFactory = formFactory;
            _formCollection = formCollection;
            _savePendingTaskFactory = savePendingTaskFactory;
            _sendPendingTaskFactory = sendPendingTaskFactory;
            RecordsSettings settings = settingsOptions.Value;
            // Save and send work run on separate runners, so each kind can have its own
            // configuration and the save runner can be flushed alone.
            _savePendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SaveRunner);
            _sendPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);
            // The true passed to OnItemRemoved asks DynamicData to run the removal handler for the
            // remaining items when this subscription is disposed as well, so Dispose also unhooks
            // and disposes every form still held.
            _formChanges = _formCollection
                .ConnectToFormChanges()
                .OnItemAdded(OnFormAdded)
                .OnItemRemoved(OnFormRemoved, true)
                .Subscribe();
        }

        /// <summary>
        /// Forms without read permission are still held and tracked but hidden from callers; the
        /// filter is applied per subscriber on each call.
        /// </summary>
        public IObservable<IChangeSet<IFormInternal, string>> ConnectToFormChanges() =>
            _formCollection.ConnectToFormChanges().Filter(x => x.MetaData.HasReadPermissions);

        public IFormInternal GetForm(string id) => _formCollection.GetForm(id);

        /// <summary>
        /// Pending tasks are registered before the form is added, so the add handler and any
        /// subscriber see a form that already has its save and send tasks.
        /// </summary>
        public IFormInternal CreateNew(string formType)
        {
            var temp = _formFactory.CreateNewForm(formType);
            SetupPendingTasks(temp);
            _formCollection.Add(temp);
            return temp;
        }

        /// <summary>
        /// The factory only runs when no form with this id is held, so a stored copy never
        /// overwrites a form already in memory. Any failure, including a null saved form, is logged
        /// as a warning and swallowed so one bad stored form does not stop the rest from loading.
        /// </summary>
        public async Task LoadStoredAsync(SavedForm saved, CancellationToken cancellationToken)
        {
            try
            {
                await _formCollection.CreateOrIgnoreAsync(
                    saved.FormId,
                    async (token) =>
                    {
                        var form = await _formFactory.CreateFromStoredAsync(saved, token);
                        SetupPendingTasks(form);
                        return form;
                    },
                    cancellationToken
                );
            }
            catch (Exception e)
            {
                _logger.LogWarning(
                    e,
                    "Could not load {formName} form {formId} from storage",
                    saved?.FormDto?.Meta?.FormName,
                    saved?.FormId
                );
            }
        }

        /// <summary>
        /// A new id builds the form from the distribution copy and gives it pending tasks; an
        /// existing form is refreshed in place with LoadFromServer and keeps the tasks it already
        /// has. Unlike LoadStoredAsync, exceptions reach the caller.
        /// </summary>
        public async Task UpdateFromServerAsync(Form dto, CancellationToken cancellationToken)
        {
            await _formCollection.CreateOrUpdateAsync(
                dto.GetId(),
                async (token) =>
                {
                    var form = await _formFactory.CreateFromDistributionAsync(dto, token);
                    SetupPendingTasks(form);
                    return form;
                },
                form =>
                {
                    form.LoadFromServer(dto, loadMagic: true);
                },
                cancellationToken
            );
        }

        /// <summary>
        /// An unknown id is ignored and completes without waiting.
        /// </summary>
        public async Task WaitUntilSavedAsync(string id, CancellationToken cancellationToken)
        {
            await _formCollection.UpdateOrIgnoreAsync(
                id,
                (form, token) => form.WaitUntilSavedAsync(token),
                cancellationToken
            );
        }

        public Task UpdateOrIgnoreAsync(
            string id,
            Action<IFormInternal> updater,
            CancellationToken cancellationToken
        )
        {
            return _formCollection.UpdateOrIgnoreAsync(id, updater, cancellationToken);
        }

        /// <summary>
        /// The form is told of the server deletion before the collection removes it.
        /// </summary>
        public Task DeletedFromServerAsync(string id, CancellationToken cancellationToken)
        {
            return _formCollection.UpdateAndRemoveAsync(
                id,
                form =>
                {
                    form.DeletedFromServer();
                },
                cancellationToken
            );
        }

        /// <summary>
        /// Ready save tasks run first so dirty forms reach storage; only then are both runners and
        /// the collection cleared. Send tasks are dropped without running.
        /// </summary>
        public async Task SaveDirtyAndClearAsync(CancellationToken cancellationToken)
        {
            await _savePendingTaskRunner.ExecuteAllReadyAsync(cancellationToken);
            _savePendingTaskRunner.Clear();
            _sendPendingTaskRunner.Clear();
            _formCollection.Clear();
        }
        /// <summary>
        /// Each call adds one more task to each runner, so it must run exactly once per form
        /// instance.
        /// </summary>
        private void SetupPendingTasks(IFormInternal form)
        {
            var savePendingTask = _savePendingTaskFactory.Create(form);
            var sendPendingTask = _sendPendingTaskFactory.Create(form);
            _savePendingTaskRunner.Add(savePendingTask);
            _sendPendingTaskRunner.Add(sendPendingTask);
        }

        /// <summary>
        /// Each handler hooked here has a matching unhook in OnFormRemoved; both lists must change
        /// together.
        /// </summary>
        private void OnFormAdded(IFormInternal form)
        {
            form.IdUpdated += InternalFormMetaDataOnIdUpdated;
            form.DeleteStatusChanged += FormOnDeleteStatusChanged;
            form.ConflictResponseReceived += FormOnConflicted;
            form.MetaData.PermissionsChanged += FormOnPermissionsChanged;
        }

        /// <summary>
        /// Removal both unhooks and disposes, so a form must not be used after it leaves the
        /// collection.
        /// </summary>
        private void OnFormRemoved(IFormInternal form)
        {
            form.IdUpdated -= InternalFormMetaDataOnIdUpdated;
            form.DeleteStatusChanged -= FormOnDeleteStatusChanged;
            form.ConflictResponseReceived -= FormOnConflicted;
            form.MetaData.PermissionsChanged -= FormOnPermissionsChanged;
            form.Dispose();
        }

        /// <summary>
        /// The sender is the form's metadata, not the form; the owning form is refreshed so that
        /// readers of the permission filter can see the change.
        /// </summary>
        private void FormOnPermissionsChanged(object? sender, EventArgs e)
        {
            var formMetadata = sender as IInternalFormMetaData;
            if (formMetadata != null)
            {
                _formCollection.Refresh(formMetadata.Form);
            }
        }

        /// <summary>
        /// The old id from the event args lets the collection re-key the form under its new Id.
        /// </summary>
        private void InternalFormMetaDataOnIdUpdated(object? sender, IdEventArgs e)
        {
            var form = sender as IFormInternal;
            if (form != null)
            {
                _formCollection.NotifyFormIdChange(e.OldId, form);
            }
        }

        /// <summary>
        /// Removal runs through the collection's per-id synchronisation rather than inline from the
        /// event; the returned task is not awaited.
        /// </summary>
        private void FormOnDeleteStatusChanged(object? sender, EventArgs e)
        {
            var form = sender as IFormInternal;
            if (form != null)
            {
                _formCollection.RunSynchronisationAsync(form.Id, _ => DeleteAsync(form), CancellationToken.None);
            }
        }

        /// <summary>
        /// The status is checked again here, so a form whose delete status changed to something
        /// other than deleted stays in the collection.
        /// </summary>
        private Task DeleteAsync(IFormInternal form)
        {
            if (form.IsDeleted())
            {
                _formCollection.Remove(form.Id);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A form with the conflict response's id is created from the response if absent, otherwise
        /// the existing form is marked as needed for conflict resolution.
        /// </summary>
        private void FormOnConflicted(object? sender, Form dto)
        {
            _formCollection.CreateOrUpdateForm(
                dto.GetId(),
                () =>
                {
                    _logger.LogInformation(
                        "Creating form {newFormId} from conflict response",
                        dto.GetId()
                    );
                    var form = _formFactory.CreateFromConflictResponse(dto);
                    SetupPendingTasks(form);
                    return form;
                },
                form =>
                {
                    form.RequiredForConflictResolution();
                }
            );
        }

        /// <summary>
        /// Disposing the subscription also triggers OnFormRemoved for each held form, as set up in
        /// the constructor.
        /// </summary>
        public void Dispose()
        {
            _logger.LogInformation("Disposing FormRepository");
            _formChanges?.Dispose();
            _logger.LogInformation("Disposed FormRepository");
        }
    }
}

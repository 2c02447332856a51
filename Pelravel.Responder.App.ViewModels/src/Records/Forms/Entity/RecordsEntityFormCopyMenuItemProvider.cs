/*
 * Builds the menu entries for copying a record's data into a form: one "new form" entry per
 * allowed target, plus a single "select existing" entry that opens a picker dialog. There are two
 * parallel paths. One is keyed by a MasterEntity and reads the entities map. The other is keyed by
 * workflow bindings, which it resolves through the workflow provider. Both collapse targets by
 * form name, filter them with CanCreateForm, and pass the navigator the target form info with a
 * callback that yields the form id.
 */
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class RecordsEntityFormCopyMenuItemProvider :
    BaseLoggingViewModel,
    IRecordsEntityFormCopyMenuItemProvider
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly ITargetFormInfoProvider _targetFormInfoProvider;
    private readonly IFormsService _formsService;
    private readonly IFeatureService _featureService;

    public RecordsEntityFormCopyMenuItemProvider(
        ILogger<RecordsEntityFormCopyMenuItemProvider> logger,
        IUiContext uiContext,
        ITargetFormInfoProvider targetFormInfoProvider,
        IFormsService formsService,
        IFeatureService featureService) : base(logger, uiContext)
    {
        // Taken from the UI context so that every menu item built below gets its own logger.
        _loggerFactory = uiContext.LoggerFactory;
        _targetFormInfoProvider = targetFormInfoProvider;
        _formsService = formsService;
        _featureService = featureService;
    }

    public IEnumerable<MenuItemViewModel> GetCreatableItems(
        EntityCopyMenuNavigator navigator,
        MasterEntity masterEntity)
    {
        // GroupBy with First keeps the first entry per FormName in map order, and this happens
        // before CanCreateForm runs. For example, for an Incident master with entries A and B both
        // named "X", where only B is a copy sink, A is kept, fails the check, and "X" gets no
        // entry at all. The query is lazy, so it runs again on each enumeration.
        return GetAvailableEntities(masterEntity).GroupBy(x => x.FormName).Select(x => x.First())
            .Where(CanCreateForm)
            .Select<EntityInfo, MenuItemViewModel>(availableEntity =>
                CreateAddToNewFormMenuItem(availableEntity, navigator));
    }

    public IEnumerable<MenuItemViewModel> GetCreatableItems(
        EntityCopyMenuNavigator navigator,
        params WorkflowBindingItem[] workflowBindings)
    {
        // Flattens the workflow infos of every binding. DistinctBy then keeps the first per form
        // name, and this also happens before filtering.
        return workflowBindings.SelectMany<WorkflowBindingItem, WorkflowInfo>(x =>
                _targetFormInfoProvider.WorkflowProvider.GetWorkflowInfoByWorkflowBinding(x))
            .DistinctBy(x => x.FormName)
            .Where(CanCreateForm)
            .Select(x => CreateAddToNewFormMenuItem(x, navigator));
    }

    /// <summary>
    /// The picker is limited to forms matching this master entity. On selection, the navigator gets
    /// the chosen form's target info and a callback returning the existing form's id.
    /// </summary>
    public MenuItemViewModel GetExistingItem(
        EntityCopyMenuNavigator navigator, MasterEntity masterEntity, object? dialogTag = null)
    {
        return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(),
            _uiContext,
            Resources.Records_SelectExisting,
            CreateCommand(UserAction.NavigateToCopyFromExistingForm, () =>
            {
                // The single masterEntity binds to the params MasterEntity[] overload as a
                // one-element array.
                ShowCopyToExistingFormDialog(result =>
                {
                    navigator.Invoke(
                        GetTargetFormInfo(result.TargetFormName),
                        () => result.TargetFormId
                    );
                }, dialogTag, masterEntity);
            }));
    }

    public MenuItemViewModel GetExistingItem(
        EntityCopyMenuNavigator navigator, object? dialogTag = null, params WorkflowBindingItem[] workflowBindings)
    {
        return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(),
            _uiContext,
            Resources.Records_SelectExisting,
            CreateCommand(UserAction.NavigateToCopyFromExistingForm, () =>
            {
                // The result reaches the navigator only through this callback, once the user picks
                // a form in the dialog.
                ShowCopyToExistingFormDialog(result =>
                {
                    navigator.Invoke(
                        GetTargetFormInfo(result.TargetFormName),
                        () => result.TargetFormId
                    );
                }, dialogTag, workflowBindings);
            }));
    }

    private MenuItemViewModel CreateAddToNewFormMenuItem(
        EntityInfo entityInfo, EntityCopyMenuNavigator navigator)
    {
        return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(),
            _uiContext,
            string.Format(Resources.Records_NewPrefix, entityInfo.Spec.Label),
            CreateCommand(UserAction.NavigateToCopyToWithNewForm, () =>
            {
                // With a null navigator the command does nothing, and no form is created.
                navigator?.Invoke(
                    GetTargetFormInfo(entityInfo.FormName),
                    () =>
                    {
                        // The form is created only inside this callback, so it happens only if and
                        // when the navigator invokes it, not when the menu is built.
                        var form = _formsService.CreateNewForm(entityInfo.FormName);
                        return form.Id;
                    }
                );
            }));
    }

    private MenuItemViewModel CreateAddToNewFormMenuItem(
        WorkflowInfo workflowInfo, EntityCopyMenuNavigator navigator)
    {
        return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(),
            _uiContext,
            string.Format(Resources.Records_NewPrefix, workflowInfo.FormSpec.Label),
            CreateCommand(UserAction.NavigateToCopyToWithNewForm, () =>
            {
                navigator?.Invoke(
                    GetTargetFormInfo(workflowInfo.FormName),
                    () =>
                    {
                        var form = _formsService.CreateNewForm(workflowInfo.FormName);
                        return form.Id;
                    }
                );
            }));
    }

    private void ShowCopyToExistingFormDialog(
        Action<EntityExistingFormResult> selectionAction,
        object? dialogTag = null,
        params MasterEntity[] masterEntities)
    {
        // The selection comes back through selectionAction rather than a return value, so this
        // method gives callers no result.
        _uiContext.NavigateSelectExistingFormAsync(
            ExistingFormFilter.UsingMasterEntities(masterEntities), selectionAction, dialogTag);
    }

    private void ShowCopyToExistingFormDialog(
        Action<EntityExistingFormResult> selectionAction,
        object? dialogTag = null,
        params WorkflowBindingItem[] workflowBindings)
    {
        _uiContext.NavigateSelectExistingFormAsync(
            ExistingFormFilter.UsingWorkflowBindings(workflowBindings), selectionAction, dialogTag);
    }

    private bool CanCreateForm(EntityInfo info)
    {
        // Only Incident entries must also be copy sinks. For example, an Incident entry whose
        // IncidentInfo.IsCopySink is false is dropped even when its form is creatable, while a
        // non-Incident entry needs only IsFormCreatable.
        return _featureService.IsFormCreatable(info.Spec.FormInfo) &&
               (info.MasterEntity != MasterEntity.Incident || info.Spec.FormInfo.IncidentInfo.IsCopySink);
    }

    private bool CanCreateForm(WorkflowInfo info)
    {
        // Unlike the entity variant, every workflow target must be a copy sink, whatever its
        // master entity.
        return _featureService.IsFormCreatable(info.FormSpec.FormInfo) && info.FormSpec.FormInfo.IncidentInfo.IsCopySink;
    }

    private TargetFormInfo GetTargetFormInfo(string formName)
    {
        return _targetFormInfoProvider.GetTargetFormInfo(formName);
    }

    public ICollection<EntityInfo> GetAvailableEntities(
        MasterEntity masterEntity)
    {
        // A master entity absent from the map yields a new empty list rather than a lookup
        // failure. The caller in GetCreatableItems therefore returns no entries for it.
        if (!_targetFormInfoProvider.EntitiesProvider.AvailableEntitiesMap.ContainsKey(masterEntity))
        {
            return new List<EntityInfo>(Enumerable.Empty<EntityInfo>());
        }

        return _targetFormInfoProvider.EntitiesProvider.AvailableEntitiesMap[masterEntity];
    }
}

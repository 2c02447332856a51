/*
 * Shows a live, filtered list of existing forms so the user can pick one to receive copied data,
 * and returns the chosen form's id and name as the step's result. The filter arrives as step
 * input, and only then does the step subscribe to the forms service's change stream. It keeps the
 * forms that pass the copy-capability, filter and permission checks, and applies adds and removes
 * to a keyed collection on the UI scheduler. Picking a form records its id and name and completes
 * the step. Destroy tears down the subscription, the collection view and every row view model.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class ExistingFormSelectorViewModel :
    BaseFormCopyWizardItemViewModel<ExistingFormFilter, EntityExistingFormResult>, IExistingFormSelectorViewModel
{
    private readonly IFormsService _formsService;
    private readonly ICollectionView _collectionView;
    private IDisposable? _formSubscription;
    private ExistingFormFilter? _filter;
    private string? _selectedFormId;

    public ExistingFormSelectorViewModel(
        ILogger<ExistingFormSelectorViewModel> logger,
        IUiContext context,
        IFormsService formsService) : base(logger, context)
    {
        Title = Resources.Records_SelectReport;
        _formsService = formsService;

        // Rows are keyed by ClientId, so a removal can find a form's row by key.
        Forms = new KeyedObservableCollection<FormViewModel>(x => x.ClientId);

        _collectionView = context.CollectionViewManager.GetDefaultView(Forms);

        // Rows appear newest first, grouped by GroupedDateTime; when no default view is returned,
        // the list keeps insertion order.
        if (_collectionView != null)
        {
            _collectionView.SortDescriptions.Add(new SortDescription("CreatedDateTime", SortDirection.Descending));
            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupedDateTime"));
        }
    }

    public KeyedObservableCollection<FormViewModel> Forms { get; }

    private ActionCommand<FormViewModel>? _SelectFormCommand;
    public ActionCommand<FormViewModel> SelectFormCommand => _SelectFormCommand ??= new ActionCommand<FormViewModel>(SelectForm);

    protected override void OnInputLoaded(ExistingFormFilter filter)
    {
        // The filter must be set before subscribing, because IsFormShown dereferences _filter for
        // every incoming form.
        _filter = filter;

        _formSubscription = _formsService.ConnectToFormChanges()
            .Filter(IsFormShown, true)
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .Subscribe(OnFormsUpdated);
    }

    private void OnFormsUpdated(IChangeSet<IForm, string> changeSet)
    {
        // Only Add and Remove changes are acted on; any other change reason leaves the rows as
        // they are.
        changeSet.Where(x => x.Reason == ChangeReason.Add)
            .ForEach(x => OnFormAdded(x.Current));

        changeSet.Where(x => x.Reason == ChangeReason.Remove)
            .ForEach(x => OnFormRemoved(x.Current));
    }

    private void OnFormAdded(IForm form)
    {
        var vm = _uiContext.CreateTypedFormViewModel<FormViewModel>(form, NavigationContext);

        Forms.Add(vm);
    }

    private void OnFormRemoved(IForm form)
    {
        // Removals of forms that have no row are ignored; a row is destroyed before it is taken
        // out of the collection.
        if (Forms.Contains(form.ClientId))
        {
            Forms[form.ClientId].Destroy();
            Forms.Remove(form.ClientId);
        }
    }

    private bool IsFormShown(IForm form)
    {
        // A form is listed only if it holds an incident entity, passes the check for the filter type
        // and grants read permission.
        return form.DoesFormContainEntity(MasterEntity.Incident) &&
               FilterForm(form) &&
               form.MetaData.HasReadPermissions;
    }

    private bool FilterForm(IForm form)
    {
        // Any filter type other than MasterEntities falls back to the workflow-binding check.
        return _filter!.FilterType switch
        {
            ExistingFormFilterType.MasterEntities => FormContainsEditableEntityData(form),
            ExistingFormFilterType.WorkflowBindings => FormContainsWorkflowBindingData(form),
            _ => FormContainsWorkflowBindingData(form)
        };
    }

    private bool FormContainsEditableEntityData(IForm form)
    {
        // For example, a filter with ContainsIncident rejects a form whose incident is not a copy
        // sink, even when the form has matching editable entities.
        if (_filter!.ContainsIncident && !form.FormInfo.IncidentInfo.IsCopySink)
        {
            return false;
        }

        var masterEntities = _filter.MasterEntities;

        // Otherwise the form needs at least one entity of a requested master entity kind whose
        // path has an editable field.
        return form.GetEntityInfo().Any(entityInfo =>
            masterEntities.Contains(entityInfo.MasterEntity) &&
            form.IsAnyPathEditable(entityInfo.Path));
    }

    private bool FormContainsWorkflowBindingData(IForm form)
    {
        // Forms whose incident is not a copy sink never qualify under this check, whatever
        // bindings they have.
        if (!form.FormInfo.IncidentInfo.IsCopySink)
        {
            return false;
        }

        var bindings = form.GetWorkflowBindings();

        return _filter!.IsAnyWorkflowBindingValid(bindings.ToArray());
    }

    private void SelectForm(FormViewModel? form)
    {
        // A null selection is ignored; the id and name are stored before Complete so that
        // CanComplete and GetResult see them.
        if (form != null)
        {
            _selectedFormId = form.Id;
            TargetFormName = form.Form.Name;
            Complete();
        }
    }

    protected override EntityExistingFormResult GetResult()
    {
        return new EntityExistingFormResult(TargetFormName, _selectedFormId!);
    }

    protected override bool CanComplete()
    {
        // A blank or whitespace id blocks completion.
        return !string.IsNullOrWhiteSpace(_selectedFormId);
    }

    public override void Destroy()
    {
        base.Destroy();
        _formSubscription?.Dispose();

        _collectionView?.Destroy();
        Forms?.ForEach(x => x.Destroy());
    }
}

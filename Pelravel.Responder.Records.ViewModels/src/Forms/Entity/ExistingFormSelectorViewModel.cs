/*
 * Shows a live list of existing forms that entity data can be copied into. The list is sorted
 * newest first and grouped by date. The wizard step completes with the chosen form's name and id.
 * Once the step's filter arrives, it subscribes to the forms service's change stream and keeps
 * only qualifying forms. Adds and removes are mirrored into a keyed collection on the dispatcher
 * scheduler. Destroy disposes the subscription and the collection view, and destroys each form
 * view model.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.Reactive.Linq;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class ExistingFormSelectorViewModel : BaseFormCopyWizardItemViewModel<ExistingFormFilter, EntityExistingFormResult>, IExistingFormSelectorViewModel
{
    private readonly ILogger<ExistingFormSelectorViewModel> _logger;
    private readonly IUiContext _context;
    private readonly IFormsService _formsService;

    private readonly ICollectionView _collectionView;

    private IDisposable _formSubscription;

    private ExistingFormFilter _filter;
    private string _selectedFormId;

    private ActionCommand<FormViewModel> _selectFormCommand;

    public ExistingFormSelectorViewModel(ILogger<ExistingFormSelectorViewModel> logger, IUiContext context, IFormsService formsService)
    {
        Title = Resources.Records_SelectReport;

        _logger = logger;
        _context = context;
        _formsService = formsService;

        // The collection is keyed by ClientId, so a removal can find its view model directly from
        // the removed form.
        Forms = new KeyedObservableCollection<FormViewModel>(x => x.ClientId);

        // The default view may be null, which is why each setup step is null-conditional. It sorts
        // on CreatedDateTime descending and groups on GroupedDateTime.
        _collectionView = context.CollectionViewManager.GetDefaultView(Forms);
        _collectionView?.SortDescriptions.Add(new SortDescription(nameof(FormViewModel.CreatedDateTime), SortDirection.Descending));
        _collectionView?.GroupDescriptions.Add(new PropertyGroupDescription(nameof(FormViewModel.GroupedDateTime)));
    }

    public KeyedObservableCollection<FormViewModel> Forms { get; }

    public ActionCommand<FormViewModel> SelectFormCommand => _selectFormCommand ??= new ActionCommand<FormViewModel>(SelectForm);

    protected override void OnInputLoaded(ExistingFormFilter filter)
    {
        _filter = filter;

        // The subscription starts only after _filter is set, because IsFormShown reads it.
        // Filtering runs before ObserveOn, so only forms that pass reach the dispatcher, and Forms
        // is changed there.
        _formSubscription = _formsService.ConnectToFormChanges()
            .Filter(IsFormShown)
            .ObserveOn(_context.DispatchService.Scheduler)
            .Subscribe(OnFormsUpdated);
    }

    private void OnFormsUpdated(IChangeSet<Pelravel.Responder.Records.Services.Model.IForm, string> changeSet)
    {
        // Only Add and Remove are acted on; all other change reasons are ignored. Within one
        // change set, every add is handled before any remove.
        changeSet
            .Where(x => x.Reason == ChangeReason.Add)
            .ForEach(x => OnFormAdded(x.Current));

        changeSet
            .Where(x => x.Reason == ChangeReason.Remove)
            .ForEach(x => OnFormRemoved(x.Current));
    }

    private void OnFormAdded(Pelravel.Responder.Records.Services.Model.IForm form)
    {
        var newFormViewModel = _context.CreateTypedFormViewModel<FormViewModel>(form);
        Forms.Add(newFormViewModel);
    }

    private void OnFormRemoved(Pelravel.Responder.Records.Services.Model.IForm form)
    {
        // A removal for a form that was never added is ignored. Otherwise the view model is
        // destroyed before it leaves the collection.
        if (Forms.Contains(form.ClientId))
        {
            Forms[form.ClientId].Destroy();
            Forms.Remove(form.ClientId);
        }
    }

    private bool IsFormShown(Pelravel.Responder.Records.Services.Model.IForm form)
    {
        // The checks short-circuit, so the entity-info lookup runs only for forms that are
        // writable and readable.
        return !form.IsReadOnly() && form.MetaData.HasReadPermissions && HasCorrectEditableEntityInfo(form);
    }

    private bool HasCorrectEditableEntityInfo(Pelravel.Responder.Records.Services.Model.IForm form)
    {
        var entityInfoList = ((IEntityInfoSource)form).GetEntityInfo();

        // Example: a form declares two entity infos and the filter accepts only the first one's
        // master entity. The form still passes this check, but the editable test then looks at
        // both paths, not only the matching one.
        var anyMasterEntityMatches = _filter.IsAnyMasterEntityValid(entityInfoList.Select(x => x.MasterEntity).ToArray());
        if (!anyMasterEntityMatches)
        {
            return false;
        }

        var anyPathIsEditable = form.IsAnyPathEditable(entityInfoList.Select(x => x.Path).ToArray());
        return anyPathIsEditable;
    }

    private void SelectForm(FormViewModel form)
    {
        if (form == null)
        {
            return;
        }

        // The id and name are stored before Complete, so GetResult can build the result from them.
        _selectedFormId = form.Id;
        TargetFormName = form.Form.Name;

        Complete();
    }

    protected override EntityExistingFormResult GetResult()
    {
        return new EntityExistingFormResult(TargetFormName, _selectedFormId);
    }

    protected override bool CanComplete()
    {
        // A blank or missing id keeps this step from completing.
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

/*
 * Drives a wizard step that turns a dispatch incident into selectable rows and hands the officer's
 * choices back to whoever opened the step. OnNavigatedTo reads the target form, incident, callback
 * and skip flag from the navigation parameters. It then builds one group per kind of data the
 * target form accepts, subscribes to incident, involved-party and permission changes, and fills
 * the groups through the Update methods. The same Update methods run again through the UI
 * dispatcher whenever a subscribed event fires, so the rows follow the live incident. Submit or
 * Skip invokes the callback and closes the wizard, and Destroy removes the subscriptions made on
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Portal;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using CadProperties = Pelravel.Responder.App.ViewModels.Cad.Properties.Resources;
using DataModelProperties = Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity;

/// <summary>
/// Group fields stay null when the target form takes no data of that kind; each Update method tests
/// the same condition that decided creation before it uses a group.
/// </summary>
public class SelectEntitiesFromIncidentViewModel : BaseWizardItemViewModel
{
    private ICadIncident _incident;
    /// <summary>
    /// Receives an IncidentImportData on submit and null on skip, so the opener can tell a skip
    /// apart from an empty selection.
    /// </summary>
    private Action<IIncidentImportData> _action;
    private SelectableDataGroupViewModel _incidentNumberGroup;
    private SelectableDataGroupViewModel _caseNumbersGroup;
    private SelectableDataGroupViewModel _incidentGroup;
    private SelectableDataGroupViewModel _peopleGroup;
    private SelectableDataGroupViewModel _vehicleGroup;
    private TargetFormInfo _targetFormInfo;
    private EntityPromptViewModel _reportNumberPrompt;
    /// <summary>
    /// Built the first time the generate prompt is offered and reused on later refreshes, so
    /// repeated permission or content changes do not create new commands; it is destroyed in
    /// Destroy.
    /// </summary>
    private GenerateCaseNumberCommand _generateCaseNumberCommand;
    private ICadIncidentPermissionsViewModel _incidentPermissions;

    public SelectEntitiesFromIncidentViewModel(ILogger<SelectEntitiesFromIncidentViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
        Entities = new SelectableDataViewModelCollection(uiContext);
    }

    public SelectableDataViewModelCollection Entities { get; }

    /// <summary>
    /// Yields at most the report-number prompt; the view reads it again when UpdatePrompt raises
    /// change notifications for this property and HasPrompts.
    /// </summary>
    public IEnumerable<EntityPromptViewModel> Prompts
    {
        get
        {
            if (_reportNumberPrompt != null)
            {
                yield return _reportNumberPrompt;
            }
        }
    }

    public bool HasPrompts => Prompts.Any();

    private string _submitLabel;
    public string SubmitLabel
    {
        get => _submitLabel;
        private set => SetProperty(ref _submitLabel, value);
    }

    private LoggingActionCommand _submitCommand;
    /// <summary>
    /// Commands are created on first access and then cached in their backing fields.
    /// </summary>
    public LoggingActionCommand SubmitCommand => _submitCommand ??= CreateCommand(UserAction.SubmitFormEntitySelection, Submit);

    private LoggingActionCommand _skipCommand;
    public LoggingActionCommand SkipCommand => _skipCommand ??= CreateCommand(UserAction.SkipEntitySelection, SkipCopy);

    private bool _skipVisible;
    public bool SkipVisible
    {
        get => _skipVisible;
        set => SetProperty(ref _skipVisible, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // These parameter keys must match the ones the opener puts into the navigation parameters.
        _targetFormInfo = p.Get<TargetFormInfo>("TargetFormInfo");
        _incident = p.Get<ICadIncident>("Incident");
        _action = p.Get<Action<IIncidentImportData>>("Action");
        SkipVisible = p.Get<bool>("CanSkipIncidentLink");

        // The target form's label fills the submit text, so the button names the form being filled
        // in.
        var targetType = _targetFormInfo.FormSpec.Label;
        SubmitLabel = string.Format(CadProperties.Cad_CopyIncidentSubmit, targetType);

        Title = _incident?.IsMyCurrent == true
            ? CadProperties.Cad_CopyCurrentIncidentTitle
            : CadProperties.Cad_CopyIncidentTitle;

        // Groups must exist before AddEntities fills them, and the change handlers are attached
        // before the first fill, so a change that arrives meanwhile still queues a refresh.
        if (_incident != null)
        {
            // One permissions view model per incident; it is destroyed in Destroy after its
            // handler is removed.
            _incidentPermissions = _uiContext.ParameterizedViewModelFactory.CreateViewModel<ICadIncidentPermissionsViewModel, ICadIncident>(_incident);

            CreateGroups();

            _incident.ContentsChanged += IncidentOnContentsChanged;
            _incidentPermissions.StateChanged += IncidentPermissionsOnStateChanged;

            AddEntities();
        }

        // Closes the wizard with an error toast when no incident was passed or its details are not
        // available.
        CloseIfIncidentInvalid();
    }

    private void SkipCopy()
    {
        _action?.Invoke(null);
        Close();
    }

    public void Submit()
    {
        // Entity rows come from the collection's current selection, while workflow values such as
        // numbers are gathered separately and then combined into one import object.
        var entityData = Entities.GetSelectedEntityData;

        var workflows = GetWorkflowData();

        var importData = new IncidentImportData(entityData, workflows);

        _action?.Invoke(importData);
        Close();
    }

    /// <summary>
    /// Order values 0 to 4 fix the display order: details, incident number, case numbers, people,
    /// vehicles. Details use check boxes (Multi), the number groups one choice (Single), and people and
    /// vehicles take the mode the target form configures for them.
    /// </summary>
    private void CreateGroups()
    {
        if (_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Incident))
        {
            _incidentGroup = new SelectableDataGroupViewModel(CreateLogger<SelectableDataGroupViewModel>(), _uiContext, CadProperties.Cad_IncidentDetails, EntitySelectionGroupMode.Multi, 0);
        }

        CreateIncidentNumberGroup(1);
        CreateCaseNumberGroup(2);

        if (_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Person))
        {
            _peopleGroup = new SelectableDataGroupViewModel(CreateLogger<SelectableDataGroupViewModel>(), _uiContext, CadProperties.Cad_AssociatedPersonsTitle, _targetFormInfo.GetGroupSelectionMode(MasterEntity.Person), 3);
            _incident.InvolvedPeople.CollectionChanged += InvolvedPeopleOnCollectionChanged;
        }

        if (_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Vehicle))
        {
            _vehicleGroup = new SelectableDataGroupViewModel(CreateLogger<SelectableDataGroupViewModel>(), _uiContext, CadProperties.Cad_AssociatedVehiclesTitle, _targetFormInfo.GetGroupSelectionMode(MasterEntity.Vehicle), 4);
            _incident.InvolvedVehicles.CollectionChanged += InvolvedVehiclesOnCollectionChanged;
        }
    }

    private void CreateIncidentNumberGroup(int order)
    {
        if (ShowIncidentNumber())
        {
            _incidentNumberGroup = new SelectableDataGroupViewModel(CreateLogger<SelectableDataGroupViewModel>(), _uiContext, CadProperties.Cad_IncidentNumber, EntitySelectionGroupMode.Single, order);
        }
    }

    private void CreateCaseNumberGroup(int order)
    {
        if (ShowCaseNumbers())
        {
            _caseNumbersGroup = new SelectableDataGroupViewModel(CreateLogger<SelectableDataGroupViewModel>(), _uiContext, CadProperties.Cad_ReportNumber, EntitySelectionGroupMode.Single, order);
        }
    }

    /// <summary>
    /// Fills every group and then clears and selects all rows, so the step opens with everything
    /// chosen.
    /// </summary>
    private void AddEntities()
    {
        UpdateIncidentNumber();
        UpdateIncident();
        UpdateCaseNumbers();
        UpdatePeople();
        UpdateVehicles();

        Entities.ClearSelection();
        Entities.SelectAll();
    }

    private void UpdateIncident()
    {
        if (!_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Incident))
        {
            return;
        }

        // UpdateEntities works on keyed sets, so the single incident is wrapped in a dictionary
        // with IncidentId as the key, the same key on every refresh.
        var incidents = new Dictionary<string, ICadIncident> { [_incident.IncidentId] = _incident };

        Entities.UpdateEntities(_incidentGroup, incidents, CreateIncident);
    }

    private SelectableEntityDataViewModel<ICadIncident> CreateIncident(ICadIncident model)
    {
        var viewModel = new SelectableEntityDataViewModel<ICadIncident>(CreateLogger<SelectableEntityDataViewModel<ICadIncident>>(), _uiContext, model.IncidentId, _incidentGroup, model,
            x => new IncidentDescriptionViewModel(x));

        return viewModel;
    }

    private void UpdateIncidentNumber()
    {
        if (_incidentNumberGroup != null)
        {
            // Stays empty when the incident has no number, so the group receives an empty set.
            var incidentNumber = new Dictionary<string, string>();
            if (_incident?.IncidentNumber != null)
            {
                // The prefix turns the number 24-001 into the key incidentNumber-24-001, in the
                // same way that case-number keys start with caseNumber-.
                incidentNumber[ToIncidentNumberKey(_incident.IncidentNumber)] = _incident.IncidentNumber;
            }

            // The incident-number row is marked not optional and read-only.
            Entities.UpdateEntities(_incidentNumberGroup, incidentNumber, number => new SelectableWorkflowDataViewModel<string>(CreateLogger<SelectableWorkflowDataViewModel<string>>(), _uiContext, number,
                _incidentNumberGroup, WorkflowBindingItem.IncidentNumber, number, s => s)
            {
                IsOptional = false,
                IsReadOnly = true,
            });
        }
    }

    private void UpdateCaseNumbers()
    {
        // Sorted with the default string comparer before the keys are built, so the rows and the
        // first row follow a fixed order on every refresh.
        var caseNumbers = _incident.ReportNumbers.CaseNumbers.Order().ToList();

        if (ShowCaseNumbers())
        {
            if (_caseNumbersGroup == null)
            {
                CreateCaseNumberGroup(2);
            }

            // Keys are the prefixed case numbers; ToDictionary throws ArgumentException if the
            // same case number appears twice.
            var cases = caseNumbers.ToDictionary(ToCaseNumberKey);

            // With one case number, for example C-1, the row is read-only because there is nothing
            // to choose; with C-1 and C-2 both rows are editable.
            var isReadOnly = caseNumbers.Count == 1;

            Entities.UpdateEntities(_caseNumbersGroup, cases, x => CreateCaseNumber(x, isReadOnly));

            // The group is asked to fall back to its first row when none is selected.
            _caseNumbersGroup.SelectFirstIfNotSelected();
        }

        // Runs even when the case-number group is hidden, so losing the permission or the form
        // field also drops the generate prompt.
        UpdatePrompt(ref _reportNumberPrompt, GenerateCaseNumberPrompt());
    }

    private string ToIncidentNumberKey(string incidentNumber) => $"incidentNumber-{incidentNumber}";

    private string ToCaseNumberKey(string caseNumber) => $"caseNumber-{caseNumber}";

    private SelectableWorkflowDataViewModel<string> CreateCaseNumber(string caseNumber, bool isReadOnly)
    {
        var workflowDataViewModel =
            new SelectableWorkflowDataViewModel<string>(CreateLogger<SelectableWorkflowDataViewModel<string>>(), _uiContext, caseNumber, _caseNumbersGroup, WorkflowBindingItem.CaseNumber, caseNumber, s => s)
            {
                IsReadOnly = isReadOnly,
                IsOptional = false,
            };

        return workflowDataViewModel;
    }

    private EntityPromptViewModel GenerateCaseNumberPrompt()
    {
        // The prompt appears only when the form has a report-number field and the permissions
        // allow generating a case number.
        if (TargetHasField(WorkflowBindingItem.CaseNumber) && _incidentPermissions.CanGenerateCaseNumber)
        {
            _generateCaseNumberCommand ??= new GenerateCaseNumberCommand(_uiContext, _incident);

            return new EntityPromptViewModel(EntityPromptType.Info, DataModelProperties.DataModel_ReportGenerate, _generateCaseNumberCommand);
        }

        return null;
    }

    /// <summary>
    /// Example: incident number 24-001 on a form with only a report-number field is shown when the
    /// incident uses its incident number as its case number, and hidden otherwise.
    /// </summary>
    private bool ShowIncidentNumber()
    {
        if (_incident?.IncidentNumber == null)
        {
            return false;
        }

        var targetHasIdenticalFields = TargetHasField(WorkflowBindingItem.IncidentNumber);
        var targetHasAsAReportNumber = _incident.ReportNumbers.UsesIncidentNumberAsCaseNumber && TargetHasField(WorkflowBindingItem.CaseNumber);
        return targetHasIdenticalFields || targetHasAsAReportNumber;
    }

    /// <summary>
    /// All three must hold. An incident that uses its incident number as its case number hides this
    /// group even when the form has a report field. An incident with no case numbers yet is still
    /// shown when generating is allowed, so the generate prompt can follow the empty list.
    /// </summary>
    private bool ShowCaseNumbers()
    {
        var targetHasReportNumbers = TargetHasField(WorkflowBindingItem.CaseNumber);
        var incidentHasReportNumbers = !_incident.ReportNumbers.UsesIncidentNumberAsCaseNumber;
        var incidentHasCaseNumbers = _incident.ReportNumbers.HasCaseNumbers || _incidentPermissions.CanGenerateCaseNumber;
        return targetHasReportNumbers && incidentHasReportNumbers && incidentHasCaseNumbers;
    }

    private void UpdateVehicles()
    {
        if (!_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Vehicle))
        {
            return;
        }

        // The null-conditional chain covers a missing collection, in which case the group is left
        // untouched.
        var vehicles = _incident?.InvolvedVehicles?.Values;
        if (vehicles == null)
        {
            return;
        }

        var newVehicles = vehicles.ToDictionary(x => x.Key);

        Entities.UpdateEntities(_vehicleGroup, newVehicles, CreateVehicle);
    }

    private SelectableEntityDataViewModel<ICadIncidentInvolvedVehicle> CreateVehicle(ICadIncidentInvolvedVehicle model)
    {
        // Builds the plate followed by the roles text joined with ", ", for example a plate and
        // the roles Owner and Driver.
        string LabelExtractor(ICadIncidentInvolvedVehicle x) => TextUtil.ConcatenateWithSeparator(", ", new[] { x.LicensePlate, GetInvolvementRoles(x) });

        return new SelectableEntityDataViewModel<ICadIncidentInvolvedVehicle>(CreateLogger<SelectableEntityDataViewModel<ICadIncidentInvolvedVehicle>>(), _uiContext, model.Key, _vehicleGroup, model, LabelExtractor);
    }

    private void UpdatePeople()
    {
        if (!_targetFormInfo.EntityInfo.ContainsKey(MasterEntity.Person))
        {
            return;
        }

        var persons = _incident?.InvolvedPeople?.Values;
        if (persons == null)
        {
            return;
        }

        var newPeople = persons.ToDictionary(x => x.Key);

        Entities.UpdateEntities(_peopleGroup, newPeople, CreatePerson);
    }

    private SelectableEntityDataViewModel<ICadIncidentInvolvedPerson> CreatePerson(ICadIncidentInvolvedPerson model)
    {
        // Full name, age and roles are joined with ", "; a missing age is passed as a null entry.
        string LabelExtractor(ICadIncidentInvolvedPerson x) => TextUtil.ConcatenateWithSeparator(", ", new[] { x.FullName, x.Age?.ToString(), GetInvolvementRoles(x) });

        return new SelectableEntityDataViewModel<ICadIncidentInvolvedPerson>(CreateLogger<SelectableEntityDataViewModel<ICadIncidentInvolvedPerson>>(), _uiContext, model.Key, _peopleGroup, model, LabelExtractor);
    }

    /// <summary>
    /// A null Roles collection yields an empty string rather than null.
    /// </summary>
    private static string GetInvolvementRoles(ICadIncidentInvolvedShared involved) =>
        involved.Roles?.Select(r => r.ToDisplayString()).ConcatenateWithSeparator(", ") ?? string.Empty;

    private ILogger<T> CreateLogger<T>() => _uiContext.LoggerFactory.CreateLogger<T>();

    /// <summary>
    /// Incident-number values are read straight from the incident because that row is read-only and
    /// required. When the incident uses its own number as its case number, that number goes to both
    /// bindings. A case number is added only when the group yields data, so with no case number
    /// selected the report-number binding stays unset.
    /// </summary>
    private IReadOnlyList<IWorkflowData> GetWorkflowData()
    {
        var workflowData = new List<IWorkflowData>();

        if (ShowIncidentNumber())
        {
            if (TargetHasField(WorkflowBindingItem.IncidentNumber))
            {
                workflowData.Add(new WorkflowData(WorkflowBindingItem.IncidentNumber, _incident.IncidentNumber));
            }

            if (TargetHasField(WorkflowBindingItem.CaseNumber) && _incident.ReportNumbers.UsesIncidentNumberAsCaseNumber)
            {
                workflowData.Add(new WorkflowData(WorkflowBindingItem.CaseNumber, _incident.IncidentNumber));
            }
        }

        if (ShowCaseNumbers())
        {
            var caseNumbers = Entities.GetWorkflowDataFromGroup(_caseNumbersGroup);

            if (caseNumbers?.Data != null)
            {
                workflowData.Add(caseNumbers);
            }
        }

        return workflowData;
    }

    /// <summary>
    /// Content changes are queued on the UI dispatcher rather than handled inline, and the handler
    /// refreshes only the details and case numbers.
    /// </summary>
    private void IncidentOnContentsChanged(object sender, EventArgs e) =>
        _uiContext.DispatchService.InvokeAsync(UpdateIncidentIfValid);

    /// <summary>
    /// Only the vehicle group is rebuilt when involved vehicles change.
    /// </summary>
    private void InvolvedVehiclesOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentInvolvedVehicle> args) =>
        _uiContext.DispatchService.InvokeAsync(UpdateVehicles);

    /// <summary>
    /// Only the people group is rebuilt when involved people change.
    /// </summary>
    private void InvolvedPeopleOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentInvolvedPerson> args) =>
        _uiContext.DispatchService.InvokeAsync(UpdatePeople);

    /// <summary>
    /// Permission changes can show or hide the generate prompt, so the case numbers and the prompt
    /// are refreshed.
    /// </summary>
    private void IncidentPermissionsOnStateChanged(object sender, EventArgs e) =>
        _uiContext.DispatchService.InvokeAsync(UpdateCaseNumbers);

    /// <summary>
    /// Notifies the view only when the stored prompt differs from the new value, and raises
    /// notifications for both Prompts and HasPrompts because each is derived from the stored
    /// prompt.
    /// </summary>
    private void UpdatePrompt(ref EntityPromptViewModel storage, EntityPromptViewModel value)
    {
        if (!Equals(storage, value))
        {
            storage = value;

            RaisePropertyChanged(nameof(Prompts));
            RaisePropertyChanged(nameof(HasPrompts));
        }
    }

    /// <summary>
    /// An incident that has become invalid closes the step instead of refreshing it; people and
    /// vehicles rely on their own collection events.
    /// </summary>
    private void UpdateIncidentIfValid()
    {
        if (!CloseIfIncidentInvalid())
        {
            UpdateIncident();
            UpdateCaseNumbers();
        }
    }

    private bool TargetHasField(WorkflowBindingItem item) => _targetFormInfo.WorkflowInfo.ContainsKey(item);

    private bool CloseIfIncidentInvalid()
    {
        // The pattern matches both a null incident and one whose DetailsAvailable is false, and
        // returning true tells callers to stop updating.
        if (_incident is not { DetailsAvailable: true })
        {
            Close();
            _uiContext.ToastNotificationService.ShowError(CadProperties.Cad_EntityCopyIncidentError);

            return true;
        }

        return false;
    }

    private void Close()
    {
        _uiContext.DialogService.CloseWizard();
    }

    /// <summary>
    /// Undoes the subscriptions made in OnNavigatedTo and CreateGroups, removing the permissions
    /// handler before destroying that view model.
    /// </summary>
    public override void Destroy()
    {
        if (_incident != null)
        {
            _incidentPermissions.StateChanged -= IncidentPermissionsOnStateChanged;
            _incidentPermissions.Destroy();

            _incident.ContentsChanged -= IncidentOnContentsChanged;

            _incident.InvolvedPeople.CollectionChanged -= InvolvedPeopleOnCollectionChanged;
            _incident.InvolvedVehicles.CollectionChanged -= InvolvedVehiclesOnCollectionChanged;
        }

        Entities.Destroy();

        _generateCaseNumberCommand?.Destroy();
    }
}

/*
 * Shows the incident a unit is assigned to, and whether that unit is primary on it. The outer view
 * model listens for the unit's assignment updates. On each update it replaces its single
 * CurrentIncident wrapper with a newly built one, and the setter moves the IsPrimary listener to
 * the new wrapper and destroys the old one. Each wrapper copies display fields from its incident
 * and refreshes them on the UI dispatcher when the incident's contents change. Initialize must run
 * before assignment updates are tracked, and Destroy on each class releases its event
 * subscriptions.
 */
using System;
using System.ComponentModel;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadUnitAssignedIncidentsViewModel : ViewModelBase, IParameterizedViewModel<ICadUnit>, IDestructible
{
    private readonly IUiContext _context;
    private ICadUnit _unit;
    private CadUnitAssignedIncidentViewModel _currentIncident;

    public CadUnitAssignedIncidentsViewModel(IUiContext context)
    {
        _context = context;
    }

    public CadUnitAssignedIncidentViewModel CurrentIncident
    {
        get => _currentIncident;
        private set
        {
            // The old wrapper is read before SetProperty overwrites the field. When SetProperty
            // reports no change, for example null replaced by null, nothing is detached or
            // destroyed.
            var oldIncident = _currentIncident;

            if (!SetProperty(ref _currentIncident, value))
                return;

            oldIncident?.RemovePropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary),
                IsPrimaryChanged);
            // The setter owns every wrapper it discards, so the replaced wrapper is destroyed here
            // and stops listening to its incident.
            oldIncident?.Destroy();
            _currentIncident?.RegisterPropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary),
                IsPrimaryChanged);
            // This is raised on every replacement because the new wrapper set IsPrimary in its
            // constructor, before this listener was attached, so that change never reached here.
            RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
        }
    }

    private void IsPrimaryChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(CadUnitAssignedIncidentViewModel.IsPrimary))
            RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
    }

    public bool IsUnitPrimaryForCurrent => CurrentIncident?.IsPrimary ?? false;

    public void Initialize(ICadUnit model)
    {
        _unit = model;

        // Every later assignment update comes back through AssignedIncidentsOnAssignmentsUpdated,
        // which rebuilds the wrapper.
        _unit.AssignedIncidents.AssignmentsUpdated += AssignedIncidentsOnAssignmentsUpdated;

        UpdateCurrentIncident();
    }

    private void AssignedIncidentsOnAssignmentsUpdated(object sender, EventArgs e)
    {
        UpdateCurrentIncident();
    }

    private void UpdateCurrentIncident()
    {
        // A fresh wrapper is built even when the assigned incident is the same object, so the
        // setter swaps wrappers on each update that has an assigned incident. The result is null
        // when there is no unit or no assigned incident.
        CurrentIncident = _unit?.AssignedIncidents.AssignedIncident != null
            ? new CadUnitAssignedIncidentViewModel(_unit.AssignedIncidents.AssignedIncident, _unit, _context)
            : null;
    }

    public void Destroy()
    {
        if (_unit?.AssignedIncidents != null)
            _unit.AssignedIncidents.AssignmentsUpdated -= AssignedIncidentsOnAssignmentsUpdated;

        CurrentIncident?.Destroy();
    }
}

public class CadUnitAssignedIncidentViewModel : ViewModelBase, IDestructible
{
    private readonly ICadUnit _unit;
    private readonly IUiContext _uiContext;
    private bool _isPrimary;
    private string _modifyingCircumstances;
    private string _incidentNature;
    private string _incidentAddress;
    private bool _hasIncident;

    public CadUnitAssignedIncidentViewModel(ICadUnitAssignedIncident model, ICadUnit unit, IUiContext uiContext)
    {
        _unit = unit;
        _uiContext = uiContext;
        Model = model;

        // Only an incident present at construction is watched for content changes. UpdateValues
        // still runs without one, leaving HasIncident false and taking the address from
        // Model.Alias.
        if (Model.Incident != null)
            Model.Incident.ContentsChanged += IncidentContentsChanged;

        UpdateValues();
    }

    public bool IsPrimary
    {
        get => _isPrimary;
        private set => SetProperty(ref _isPrimary, value);
    }

    public string ModifyingCircumstances
    {
        get => _modifyingCircumstances;
        private set => SetProperty(ref _modifyingCircumstances, value);
    }

    public string IncidentNature
    {
        get => _incidentNature;
        private set => SetProperty(ref _incidentNature, value);
    }

    public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(Resources.Cad_LabelSeparator,
        IncidentNature, ModifyingCircumstances);

    public string IncidentAddress
    {
        get => _incidentAddress;
        private set => SetProperty(ref _incidentAddress, value);
    }

    public bool HasIncident
    {
        get => _hasIncident;
        private set => SetProperty(ref _hasIncident, value);
    }

    public ICadUnitAssignedIncident Model { get; }

    private void IncidentContentsChanged(object sender, EventArgs e)
    {
        // The refresh is queued on the UI dispatcher instead of running inside the event call,
        // unlike the constructor, which runs UpdateValues directly.
        _uiContext.DispatchService.InvokeAsync(UpdateValues);
    }

    private void UpdateValues()
    {
        var incident = Model.Incident;

        HasIncident = incident != null;
        // Model.Alias is used when there is no incident or the incident has no location.
        IncidentAddress = incident?.Location?.Address.FullText ?? Model.Alias;
        IncidentNature = incident?.Nature?.Nature.ToDisplayString();
        ModifyingCircumstances = incident?.Nature?.ModifyingCircumstance.ToDisplayString();

        // object.Equals compares the unit with the incident's primary unit. With no incident or no
        // primary unit the right side is null, so IsPrimary is false for a non-null unit.
        IsPrimary = Equals(_unit, incident?.AssignedUnits?.PrimaryUnit?.Unit);

        // NatureAndModifyingCircumstances has no backing field, so its change is raised by hand
        // after both of its inputs are set.
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
    }

    public void Destroy()
    {
        // This matches the constructor's null check and removes the handler from the incident that
        // Model holds now.
        if (Model.Incident != null)
            Model.Incident.ContentsChanged -= IncidentContentsChanged;
    }
}

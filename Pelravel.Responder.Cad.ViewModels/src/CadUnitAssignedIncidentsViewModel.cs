/*
 * Tracks the single incident a unit is currently assigned to and wraps it in a
 * CadUnitAssignedIncidentViewModel. It also mirrors whether the unit is primary on that incident.
 * Initialize subscribes to assignment updates and builds the first wrapper. Each update builds a
 * new wrapper, and the CurrentIncident setter moves the IsPrimary listener from the old wrapper to
 * the new one. Destroy detaches from the unit and destroys the current wrapper.
 */
using System;
using System.ComponentModel;
using Pelravel.Responder.Cad.Services.Models.Unit;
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
            // The old wrapper is captured before the field changes, so its IsPrimary listener can
            // be removed. This keeps IsUnitPrimaryForCurrent from following an incident that is no
            // longer current.
            var previousIncident = _currentIncident;
            if (SetProperty(ref _currentIncident, value))
            {
                previousIncident?.RemovePropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary), IsPrimaryChanged);
                previousIncident?.Destroy();
                _currentIncident?.RegisterPropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary), IsPrimaryChanged);
                // This is raised on every change of wrapper, because the new wrapper's IsPrimary
                // may differ even if it never raises its own change.
                RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
            }
        }
    }

    /// <summary>
    /// This rebroadcasts only IsPrimary changes of the current wrapper as a change of
    /// IsUnitPrimaryForCurrent.
    /// </summary>
    private void IsPrimaryChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(CadUnitAssignedIncidentViewModel.IsPrimary))
        {
            RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
        }
    }

    /// <summary>
    /// This is false when there is no current incident.
    /// </summary>
    public bool IsUnitPrimaryForCurrent => CurrentIncident?.IsPrimary ?? false;

    public void Initialize(ICadUnit model)
    {
        _unit = model;
        _unit.AssignedIncidents.AssignmentsUpdated += AssignedIncidentsOnAssignmentsUpdated;
        UpdateCurrentIncident();
    }

    private void AssignedIncidentsOnAssignmentsUpdated(object sender, EventArgs e)
    {
        UpdateCurrentIncident();
    }

    /// <summary>
    /// A new wrapper is built on every assignment update. CurrentIncident is null before Initialize
    /// or when the unit has no assigned incident.
    /// </summary>
    private void UpdateCurrentIncident()
    {
        CurrentIncident = _unit?.AssignedIncidents.AssignedIncident != null
         ? new CadUnitAssignedIncidentViewModel(_unit.AssignedIncidents.AssignedIncident, _unit, _context)
         : null;
    }

    public void Destroy()
    {
        // The null checks cover Destroy being called before Initialize.
        if (_unit?.AssignedIncidents != null)
        {
            _unit.AssignedIncidents.AssignmentsUpdated -= AssignedIncidentsOnAssignmentsUpdated;
        }

        CurrentIncident?.Destroy();
    }
}

/*
 * Tracks the incident a unit is currently assigned to and exposes it as a view model the UI can
 * bind to. Initialize attaches to the unit's assignment updates. Each update is queued on the
 * dispatch service, destroys the previous incident view model and builds a new one from
 * AssignedIncident. The outer class relays the inner IsPrimary changes as IsUnitPrimaryForCurrent.
 * The inner class copies address, nature, modifying circumstances and primary status from the
 * incident, and refreshes them when the incident's contents change. Both classes detach their
 * event handlers in Destroy.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.ComponentModel;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;
/// <summary>
/// UI Entity representing a unit's current assigned incidents. Currently not capable of containing multiple assigned incidents
/// </summary>
/// <seealso cref="Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.BaseViewModel" />
/// <seealso cref="IDestructible" />
/// <seealso cref="Pelravel.Responder.Infrastructure.ViewModels.Factories.IParameterizedViewModel{Pelravel.Responder.App.Services.Cad.Models.Unit.ICadUnit}" />
public class CadUnitAssignedIncidentsViewModel : BaseViewModel, Pelravel.Responder.Infrastructure.ViewModels.Factories.IParameterizedViewModel<ICadUnit>, IDestructible
{
    private readonly IUiContext _context;
    /// <summary>
    /// Set by Initialize. It stays null before that, which UpdateCurrentIncident and Destroy both
    /// tolerate.
    /// </summary>
    private ICadUnit _unit;

    /// <summary>
    /// Initializes a new instance of the <see cref="CadUnitAssignedIncidentsViewModel"/> class.
    /// </summary>
    /// <param name="context">The context.</param>
    public CadUnitAssignedIncidentsViewModel(IUiContext context)
    {
        _context = context;
    }

    #region Properties

    private CadUnitAssignedIncidentViewModel _currentIncident;
    /// <summary>
    /// Retrieves the unit's assigned incident if one exists
    /// </summary>
    public CadUnitAssignedIncidentViewModel CurrentIncident
    {
        get => _currentIncident;
        private set
        {
            // The old value is kept so that, only when the value really changes, the IsPrimary
            // listener moves from the old incident to the new one.
            var oldVal = _currentIncident;
            if (SetProperty(ref _currentIncident, value))
            {
                oldVal?.RemovePropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary), IsPrimaryChanged);
                _currentIncident?.RegisterPropertyChangeEvent(nameof(CadUnitAssignedIncidentViewModel.IsPrimary), IsPrimaryChanged);
                // Raised on every swap because the derived value depends on which incident is
                // current, not only on its IsPrimary.
                RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
            }
        }
    }

    private void IsPrimaryChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsPrimary changes are forwarded; other property names are ignored.
        if (e.PropertyName == nameof(CadUnitAssignedIncidentViewModel.IsPrimary))
        {
            RaisePropertyChanged(nameof(IsUnitPrimaryForCurrent));
        }
    }

    /// <summary>
    /// Gets a value indicating whether the unit is primary for its current incident.
    /// </summary>
    public bool IsUnitPrimaryForCurrent => CurrentIncident?.IsPrimary ?? false;

    #endregion Properties


    /// <summary>
    /// Initializes the view model with the specified unit.
    /// </summary>
    /// <param name="model">The unit.</param>
    public void Initialize(ICadUnit model)
    {
        // The subscription is made before the first update, so any assignment change after this
        // point triggers a refresh.
        _unit = model;
        _unit.AssignedIncidents.AssignmentsUpdated += AssignedIncidentsOnAssignmentsUpdated;
        UpdateCurrentIncident();
    }

    private void AssignedIncidentsOnAssignmentsUpdated(object sender, EventArgs e)
    {
        // The refresh is queued on the dispatch service rather than run on the raising thread.
        _context.DispatchService.InvokeAsync(UpdateCurrentIncident);
    }

    private void UpdateCurrentIncident()
    {
        // The previous view model is destroyed before it is replaced, which removes its
        // ContentsChanged handler. A new view model is built on every update, even when the
        // incident itself is unchanged.
        CurrentIncident?.Destroy();

        // The empty property pattern matches any non-null incident and binds it.
        if (_unit?.AssignedIncidents.AssignedIncident is { } incident)
        {
            CurrentIncident = new CadUnitAssignedIncidentViewModel(incident, _unit, _context);
        }
        else
        {
            CurrentIncident = null;
        }
    }

    /// <inheritdoc />
    public void Destroy()
    {
        // Guards against Destroy being called before Initialize, when _unit is still null.
        if (_unit?.AssignedIncidents != null)
        {
            _unit.AssignedIncidents.AssignmentsUpdated -= AssignedIncidentsOnAssignmentsUpdated;
        }
        CurrentIncident?.Destroy();
    }
}


/// <summary>
/// UI Entity representing a unit's assigned incident
/// </summary>
/// <seealso cref="Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.BaseViewModel" />
/// <seealso cref="IDestructible" />
public class CadUnitAssignedIncidentViewModel : BaseViewModel, IDestructible
{
    private readonly ICadUnit _unit;
    private readonly IUiContext _uiContext;
    /// <summary>
    /// These backing fields are written only by UpdateValues, through the private setters.
    /// </summary>
    private bool _isPrimary;
    private string _modifyingCircumstances;
    private string _incidentNature;
    private string _incidentAddress;
    private bool _hasIncident;

    /// <summary>
    /// Initializes a new instance of the <see cref="CadUnitAssignedIncidentViewModel"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="unit">The unit.</param>
    /// <param name="uiContext">The UI context.</param>
    public CadUnitAssignedIncidentViewModel(ICadUnitAssignedIncident model, ICadUnit unit, IUiContext uiContext)
    {
        _unit = unit;
        _uiContext = uiContext;
        Model = model;
        // The handler is attached before the first UpdateValues call. Current values are loaded at
        // once, and later changes are queued on the dispatch service.
        if (Model.Incident != null)
        {
            Model.Incident.ContentsChanged += IncidentContentsChanged;
        }
        UpdateValues();
    }

    #region properties

    /// <summary>
    /// Gets a value indicating whether the unit is the incident's primary unit.
    /// </summary>
    public bool IsPrimary
    {
        get => _isPrimary;
        private set => SetProperty(ref _isPrimary, value);
    }

    /// <summary>
    /// Gets the modifying circumstances.
    /// </summary>
    /// <value>
    /// The modifying circumstances.
    /// </value>
    public string ModifyingCircumstances
    {
        get => _modifyingCircumstances;
        private set => SetProperty(ref _modifyingCircumstances, value);
    }

    /// <summary>
    /// Gets the the incidents nature.
    /// </summary>
    /// <value>
    ///   The the incidents nature.
    /// </value>
    public string IncidentNature
    {
        get => _incidentNature;
        private set => SetProperty(ref _incidentNature, value);
    }

    /// <summary>
    /// The nature displayed in the format "Nature, Modifying Circumstances"
    /// </summary>
    public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(Resources.Cad_LabelSeparator, IncidentNature, ModifyingCircumstances);
    

    /// <summary>
    /// Gets the incident address.
    /// </summary>
    /// <value>
    /// The incident address.
    /// </value>
    public string IncidentAddress
    {
        get => _incidentAddress;
        private set => SetProperty(ref _incidentAddress, value);
    }

    /// <summary>
    /// Gets a value indicating whether this instance has incident.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has incident; otherwise, <c>false</c>.
    /// </value>
    public bool HasIncident
    {
        get => _hasIncident;
        private set => SetProperty(ref _hasIncident, value);
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <value>
    /// The model.
    /// </value>
    public ICadUnitAssignedIncident Model { get; }

    #endregion

    private void IncidentContentsChanged(object sender, EventArgs e)
    {
        // Marshals the refresh through the dispatch service rather than updating properties on the
        // raising thread.
        _uiContext.DispatchService.InvokeAsync(UpdateValues);
    }

    private void UpdateValues()
    {
        var incident = Model.Incident;
        // When the incident is null, HasIncident is false and the three strings become null.
        HasIncident = incident != null;
        IncidentAddress = incident?.Location?.DisplayText;
        IncidentNature = incident?.Nature?.Nature?.DisplayStringPreferDisplayValue();
        ModifyingCircumstances = incident?.Nature?.ModifyingCircumstance.ToDisplayString();
        // Uses object.Equals, so for a non-null unit IsPrimary is false whenever no primary unit
        // is set.
        IsPrimary = Equals(_unit, incident?.AssignedUnits?.PrimaryUnit?.Unit);

        // This derived property has no setter, so its change is raised by hand once both of its
        // parts are updated.
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
    }

    /// <inheritdoc />
    public void Destroy()
    {
        // The handler is removed only when an incident is present to detach from.
        if(Model.Incident != null)
        {
            Model.Incident.ContentsChanged -= IncidentContentsChanged;
        }
    }
}

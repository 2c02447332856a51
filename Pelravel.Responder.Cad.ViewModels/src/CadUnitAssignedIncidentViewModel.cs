/*
 * Turns one assigned incident into bindable text for the incident's nature, modifying circumstance
 * and address. It also gives flags for whether an incident is present and whether this unit is
 * primary on it. The constructor subscribes to the incident's content changes and then fills every
 * property once through UpdateValues. Later changes rerun UpdateValues through DispatchService.
 * Destroy removes the subscription.
 */
using System;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadUnitAssignedIncidentViewModel : ViewModelBase, IDestructible
{
    private readonly ICadUnit _unit;
    private readonly IUiContext _uiContext;

    private bool _isPrimary;
    private string _modifyingCircumstances;
    private string _incidentNature;
    private string _incidentAddress;
    private bool _hasIncident;

    public CadUnitAssignedIncidentViewModel(ICadUnitAssignedIncident model,
                                            ICadUnit unit,
                                            IUiContext uiContext)
    {
        _unit = unit;
        _uiContext = uiContext;
        Model = model;

        // When an incident is present, the handler is attached before the first UpdateValues call,
        // so later content changes are picked up.
        if (Model.Incident != null)
        {
            Model.Incident.ContentsChanged += IncidentContentsChanged;
        }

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

    /// <summary>
    /// This is computed on each read rather than stored, so UpdateValues raises its change by hand.
    /// </summary>
    public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(Resources.Cad_LabelSeparator, IncidentNature, ModifyingCircumstances);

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
        // The refresh is queued through DispatchService rather than run inside the event handler.
        _uiContext.DispatchService.InvokeAsync(UpdateValues);
    }

    private void UpdateValues()
    {
        // Every step of the chain uses a null check, so a missing incident, location or nature
        // leaves the matching property null, and HasIncident false when the incident itself is
        // missing.
        var incident = Model.Incident;
        HasIncident = incident != null;
        IncidentAddress = incident?.Location?.DisplayText;
        IncidentNature = incident?.Nature?.Nature.ToDisplayString();
        ModifyingCircumstances = incident?.Nature?.ModifyingCircumstance.ToDisplayString();

        // This is true when object.Equals finds that this unit and the incident's primary unit are
        // equal. For example, with a unit set and no primary unit recorded, it is false.
        IsPrimary = Equals(_unit, incident?.AssignedUnits?.PrimaryUnit?.Unit);
        // This is raised after both of its parts are updated, so a bound label reads the new
        // nature and circumstance together.
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
    }

    public void Destroy()
    {
        // The incident is read from Model again at teardown, and the handler is removed only when
        // it is not null.
        if (Model.Incident != null)
        {
            Model.Incident.ContentsChanged -= IncidentContentsChanged;
        }
    }
}

/*
 * Shows one past incident from the same location in a dialog. OnShown reads the "PreviousIncident"
 * parameter and builds a details view model and a dispositions view model from its incident. It
 * also derives the agency code, the incident number and whether the incident belongs to the user's
 * agency. Tabs exposes dispositions, comments, vehicles and people in that fixed order, and the
 * first tab is selected. Whenever the selected tab or DisplayType changes, the dialog's display
 * type is pushed into the selected tab and the tab picks a default item. Destroy releases what
 * OnShown created, so it must come after OnShown.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents;

public class CadPreviousIncidentDialogViewModel : BaseDialogViewModel, IDestructible, ICadIncidentAgencyInfo, ICadDialog
{
    private readonly IUiContext                  _context;
    private readonly ICadIdentityService         _cadIdentityService;
    
    /// <summary>
    /// Stays null until OnShown, and Tabs dereferences it, so Tabs must not be enumerated before
    /// OnShown has run.
    /// </summary>
    private          CadIncidentDetailsViewModel          _details;
    private          CadPreviousIncidentViewModel _previousIncident;
    private          bool                         _isInUserAgencyOrUnknown;
    private          string                       _agencyCode;
    private          string                       _incidentNumber;
    private          CadIncidentDispositionsViewModel _dispositions;

    private CadIncidentItemsBaseChild _selectedTab;
    private DisplayType               _displayType;

    public CadPreviousIncidentDialogViewModel(ILogger<BaseDialogViewModel> logger, IUiContext context,
                                              ICadIdentityService cadIdentityService) : base(logger)
    {
        _context            = context;
        _cadIdentityService = cadIdentityService;
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // Every later step in OnShown dereferences PreviousIncident.Model.Incident, so the caller
        // must supply this parameter.
        PreviousIncident = p.Get<CadPreviousIncidentViewModel>("PreviousIncident");

        Details = _context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsViewModel, Services.Models.Incident.ICadIncident>(PreviousIncident.Model.Incident);
        // Paired with UnSubscribe in Destroy; the subscription lasts for the life of the dialog.
        Details.Subscribe(this);
        Details.InvolvementsPeople.IsPreviousIncident   = true;
        Details.InvolvementsVehicles.IsPreviousIncident = true;

        _dispositions = _context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionsViewModel,
            Services.Models.Incident.ICadIncident>(PreviousIncident.Model.Incident);

        // Null when the incident has no Area; otherwise it is the Area's "agency" attribute.
        AgencyCode = PreviousIncident.Model.Incident.Area?.GetAttributeValue("agency");

        string agencyId = PreviousIncident.Model.Incident.Agency?.Id;
        // An unknown agency counts as the user's own. For example, a null id gives true, "A1"
        // against unit key "A1" gives true, and "B2" against "A1" gives false.
        IsInUserAgencyOrUnknown = agencyId == null ||
                                  agencyId == _cadIdentityService.GetUnitAgencyKey();

        IncidentNumber = PreviousIncident.Model.Incident.IncidentNumber;

        // Dispositions is always first, so this selects it, and the SelectedTab setter applies the
        // current DisplayType to it.
        SelectedTab = Tabs.FirstOrDefault();
    }

    /// <summary>
    /// An iterator, so it runs again on each enumeration, but it yields the same field instances
    /// every time.
    /// </summary>
    public IEnumerable<CadIncidentItemsBaseChild> Tabs
    {
        get
        {
            yield return _dispositions;
            yield return _details.Comments;
            yield return _details.InvolvementsVehicles;
            yield return _details.InvolvementsPeople;
        }
    }

    public CadIncidentItemsBaseChild SelectedTab
    {
        get => _selectedTab;
        set
        {
            // The tab refresh runs only when SetProperty reports a change, so setting the same tab
            // again does nothing.
            if (SetProperty(ref _selectedTab, value))
            {
                OnSelectedChanged();
            }
        }
    }

    public DisplayType DisplayType
    {
        get => _displayType;
        set
        {
            if (SetProperty(ref _displayType, value))
            {
                OnDisplayTypeChanged();
            }
        }
    }

    public bool IsInUserAgencyOrUnknown
    {
        get => _isInUserAgencyOrUnknown;
        private set => SetProperty(ref _isInUserAgencyOrUnknown, value);
    }

    public string AgencyCode
    {
        get => _agencyCode;
        private set => SetProperty(ref _agencyCode, value);
    }

    public CadIncidentDetailsViewModel Details
    {
        get => _details;
        private set => SetProperty(ref _details, value);
    }

    public CadPreviousIncidentViewModel PreviousIncident
    {
        get => _previousIncident;
        private set => SetProperty(ref _previousIncident, value);
    }

    public string IncidentNumber
    {
        get => _incidentNumber;
        private set => SetProperty(ref _incidentNumber, value);
    }

    private void OnSelectedChanged()
    {
        UpdateSelectedTabDisplay();
    }

    private void OnDisplayTypeChanged()
    {
        UpdateSelectedTabDisplay();
    }

    private void UpdateSelectedTabDisplay()
    {
        // Null before OnShown has selected a tab; a DisplayType change at that point is ignored.
        if (SelectedTab != null)
        {
            SelectedTab.DisplayType = DisplayType;

            // Runs after the display type is applied, so the tab picks its default in its new
            // layout.
            SelectedTab.SelectDefaultIfNull();
        }
    }

    public void Destroy()
    {
        // Unsubscribes before Destroy, so the details view model stops calling back into this
        // dialog before it is torn down.
        Details?.UnSubscribe(this);
        Details?.Destroy();
        _dispositions?.Destroy();
    }
}

/*
 * Presents a previous incident in a tabbed dialog. OnShown reads the previous incident from the
 * navigation parameters and creates the details, dispositions and summary view models from its
 * incident. It then derives the agency values and the incident number, selects the first tab and
 * builds a live-filtered view that hides any tab whose IsVisible is false. The details view model
 * raises navigation requests that switch SelectedTab, and every selection or display-type change
 * calls SelectDefaultIfNull on the selected tab. Destroy detaches from and destroys what OnShown
 * created.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary;
using Pelravel.Responder.Core.Mapping.ViewModels;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents
{
    public class CadPreviousIncidentDialogViewModel : BaseDialogViewModel, IDestructible, ICadIncidentAgencyInfo
    {

        private readonly ICadIdentityService _cadIdentityService;

        private CadIncidentSummaryViewModel _summary;
        private CadIncidentDetailsViewModel _details;
        private CadPreviousIncidentViewModel _previousIncident;
        private bool _isInUserAgencyOrUnknown;
        private string _agencyCode;
        private string _incidentNumber;
        private CadIncidentDispositionsViewModel _dispositions;
        private CadIncidentItemsBaseChild _selectedTab;
        private DisplayType _displayType;

        public CadPreviousIncidentDialogViewModel(ILogger<BaseDialogViewModel> logger, IUiContext uiContext,
            ICadIdentityService cadIdentityService) :
            base(logger, uiContext)
        {
            _cadIdentityService = cadIdentityService;
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            // Requires a "PreviousIncident" parameter; every later step dereferences it and its
            // Model.Incident. The dialog has no navigation context to hand to the details.
            PreviousIncident = p.Get<CadPreviousIncidentViewModel>("PreviousIncident");
            Details = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsViewModel, ICadIncident, INavigationContext>(PreviousIncident.Model.Incident, null);

            // Paired with UnSubscribe in Destroy.
            Details.Subscribe(this);

            _dispositions = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionsViewModel, ICadIncident>(PreviousIncident.Model.Incident);
            // The summary gets the same Details instance as its second argument, so both work with
            // one details view model.
            _summary = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentSummaryViewModel, ICadIncident, CadIncidentDetailsViewModel>(PreviousIncident.Model.Incident, Details);
            // The agency code is the area's "agency" attribute, or null when the incident has no
            // area.
            AgencyCode = PreviousIncident.Model.Incident.Area?.GetAttributeValue("agency");

            var incidentAgency = PreviousIncident.Model.Incident.Agency?.Id;

            // An incident with no agency id counts as in the user's agency. Otherwise the ids must
            // match: an incident agency equal to the unit's agency key gives true, and any other
            // value gives false.
            IsInUserAgencyOrUnknown = incidentAgency == null || incidentAgency == _cadIdentityService.GetUnitAgencyKey();

            IncidentNumber = PreviousIncident.Model.IncidentNumber;

            // The first access builds Tabs, so _summary, _dispositions and Details must already be
            // set above. The summary is selected because it heads the collection.
            SelectedTab = Tabs.FirstOrDefault();

            Details.IncidentNavigationRequested += DetailsOnIncidentNavigationRequested;

            _tabsCollectionView = _uiContext.CollectionViewManager.GetDefaultView(Tabs); //filter does not apply to navigation
            // Live filtering on IsVisible applies the filter again when a tab's IsVisible changes,
            // not only when the collection itself changes.
            _tabsCollectionView.IsLiveFiltering = true;
            _tabsCollectionView.LiveFilteringProperties.Add("IsVisible");
            _tabsCollectionView.Filter += o =>
            {
                return o is CadIncidentItemsBaseChild { IsVisible: true };
            };
        }

        private ICollectionView _tabsCollectionView;
        public ICollectionView TabsCollectionView => _tabsCollectionView;

        public CadIncidentItemsBaseChild SelectedTab
        {
            get => _selectedTab;
            set
            {
                // OnSelectedChanged runs only when the value actually changes, because SetProperty
                // returns false for an equal value.
                if (SetProperty(ref _selectedTab, value))
                    OnSelectedChanged();
            }
        }

        public DisplayType DisplayType
        {
            get => _displayType;
            set
            {
                if (SetProperty(ref _displayType, value))
                    OnDisplayTypeChanged();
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

        private ICollection<CadIncidentItemsBaseChild> _tabs;
        /// <summary>
        /// Built once on first use and then cached. The order here is the tab order. The collection
        /// holds the child view models as they were when it was built, so later reassignment of
        /// _summary or _details does not change it.
        /// </summary>
        private ICollection<CadIncidentItemsBaseChild> Tabs => _tabs ??= new Collection<CadIncidentItemsBaseChild>()
        {
            _summary,
            _dispositions,
            _details.Comments,
            _details.HistoricUnits,
            _details.InvolvementsPeople,
            _details.InvolvementsVehicles,
            _details.Reports,
            _details.Queries,
            _details.AdditionalDetails,
            _details.Hazards
        };

        /// <summary>
        /// Maps a navigation action from the details view model to the tab it names. Any action not
        /// listed selects the summary and logs a warning.
        /// </summary>
        private void DetailsOnIncidentNavigationRequested(object sender, CadIncidentNavigationActions navigationAction)
        {
            switch (navigationAction)
            {
                case CadIncidentNavigationActions.ShowSummary:
                    SelectedTab = _summary;
                    break;
                case CadIncidentNavigationActions.ShowMoreInfoTab:
                    SelectedTab = _details.AdditionalDetails;
                    break;
                case CadIncidentNavigationActions.ShowHazardsTab:
                    SelectedTab = _details.Hazards;
                    break;
                case CadIncidentNavigationActions.ShowUnitsTab:
                    SelectedTab = _details.HistoricUnits;
                    break;
                case CadIncidentNavigationActions.ShowPeopleTab:
                    SelectedTab = _details.InvolvementsPeople;
                    break;
                case CadIncidentNavigationActions.ShowVehiclesTab:
                    SelectedTab = _details.InvolvementsVehicles;
                    break;
                case CadIncidentNavigationActions.ShowCommentsTab:
                    SelectedTab = _details.Comments;
                    break;
                case CadIncidentNavigationActions.ShowDispositionsTab:
                    SelectedTab = _dispositions;
                    break;
                default:
                    SelectedTab = _summary;
                    _logger.LogWarning("Unsupported action {action}, selecting incident summary", navigationAction);
                    break;
            }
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
            // Null-conditional, so changing the display type with nothing selected, or clearing
            // the selection, does nothing.
            SelectedTab?.SelectDefaultIfNull();
        }

        public void Destroy()
        {
            // The navigation handler is removed before Details is destroyed. Every step checks for
            // null, so Destroy also runs if OnShown never did.
            if (Details != null)
                Details.IncidentNavigationRequested -= DetailsOnIncidentNavigationRequested;

            Details?.UnSubscribe(this);
            Details?.Destroy();


            _dispositions?.Destroy();
            _tabsCollectionView?.Destroy();
        }
    }


}

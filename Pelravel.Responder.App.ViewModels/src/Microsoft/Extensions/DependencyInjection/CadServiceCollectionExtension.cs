/*
 * Adds the CAD screens to a service collection: the CAD area and its banner, book-on, book-off and
 * unit status, the monitor with its tabs, filters and monitor areas, the incident screens with
 * their tabs, forms and dialogs, address search and routing on the map, the assigned-incident
 * notification, the status bar and menu items, copying into incidents and the CAD part of sign-out.
 * The book-on state is one singleton that every screen watches; everything else is transient. Menu
 * and status bar items and sub-filters are added under their base types, so their consumers gather
 * them with the other parts' entries.
 */
using Pelravel.Responder.App.ViewModels.Cad;
using Pelravel.Responder.App.ViewModels.Cad.Banners;
using Pelravel.Responder.App.ViewModels.Cad.Copying;
using Pelravel.Responder.App.ViewModels.Cad.CreateDialogItems;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.AdditionalDetails;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Address;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Map;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Queries;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Routing;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching;
using Pelravel.Responder.App.ViewModels.Cad.Monitor;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Session;
using Pelravel.Responder.App.ViewModels.Cad.SignOut;
using Pelravel.Responder.App.ViewModels.Cad.StatusBarItems;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Microsoft.Extensions.DependencyInjection;

public static class CadServiceCollectionExtension
{
    public static IServiceCollection AddCadViewModelComponents(this IServiceCollection services)
    {
        // Menu and status bar items
        services.AddTransient<CreateMenuItem, StartSessionCreateMenuItem>();
        services.AddTransient<CreateMenuItem, IncidentCreateMenuItem>();
        services.AddTransient<NavigationMenuItem, CadNavigationMenuItem>();
        services.AddTransient<StatusBarItemViewModel, CadSessionStatusBarViewModel>();
        services.AddTransient<StatusBarItemViewModel, CadIncidentAddressStatusBarViewModel>();
        services.AddTransient<CadUnreadUpdatesViewModel>();

        // The CAD area, its notifiers and the CAD part of sign-out
        services.AddTransient<CadViewModel>();
        services.AddTransient<ICadDisconnectedBannerViewModel, CadDisconnectedBannerViewModel>();
        services.AddSingleton<ICadBookOnStateViewModel, CadBookOnStateViewModel>();
        services.AddTransient<ICadNotifier, CadNotifier>();
        services.AddTransient<IIncidentTransactionNotifier, IncidentTransactionNotifier>();
        services.AddTransient<CadAssignedIncidentNotificationViewModel>();
        services.AddTransient<ISignOutAware, CadSignOutAwareViewModel>();

        // Session: book on, book off and unit status
        services.AddTransient<CadBookOnViewModel>();
        services.AddTransient<CadBookOnFormViewModel>();
        services.AddTransient<ICadBookOffAction, CadBookOffAction>();
        services.AddTransient<CadUnitStatusUpdateViewModel>();
        services.AddTransient<CadUnitStatusFormViewModel>();
        services.AddTransient<CadCategorizedUnitStatusCollection>();

        // Monitor, its tabs, filters and monitor areas
        services.AddTransient<CadMonitorViewModel>();
        services.AddTransient<MyIncidentsTabViewModel>();
        services.AddTransient<MonitorTabViewModel>();
        services.AddTransient<IncidentsTabViewModel>();
        services.AddTransient<UnitsTabViewModel>();
        services.AddTransient<CadMonitorFilterViewModel>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterIncidents>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterUnits>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterPriority>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterMonitorAreas>();
        services.AddTransient<CadMonitorAreasViewModel>();

        // Incidents and units as the monitor and the map show them
        services.AddTransient<CadIncidentViewModel>();
        services.AddTransient<CadAssignedIncidentViewModel>();
        services.AddTransient<CadIncidentDetailsFlyoutViewModel>();
        services.AddTransient<CadUnitViewModel>();
        services.AddTransient<CadUnitAssignedIncidentsViewModel>();

        // An incident opened: the expanded view, its details and tabs
        services.AddTransient<CadExpandedIncidentViewModel>();
        services.AddTransient<CadExpandedPreviousIncidentViewModel>();
        services.AddTransient<CadIncidentDetailsViewModel>();
        services.AddTransient<ICadIncidentPermissionsViewModel, CadIncidentPermissionsViewModel>();
        services.AddTransient<ICadReportNumbersViewModel, CadReportNumbersViewModel>();
        services.AddTransient<CadReportNumberViewModel>();
        services.AddTransient<CadIncidentSummaryViewModel>();
        services.AddTransient<CadIncidentMapViewModel>();
        services.AddTransient<CadIncidentAddressViewModel>();
        services.AddTransient<CadLocationViewModel>();
        services.AddTransient<CadIncidentAdditionalDetailsViewModel>();
        services.AddTransient<CadIncidentCommentsViewModel>();
        services.AddTransient<CadIncidentDispositionsViewModel>();
        services.AddTransient<CadIncidentDispositionViewModel>();
        services.AddTransient<CadHazardsViewModel>();
        services.AddTransient<CadHazardViewModel>();
        services.AddTransient<CadHazardAttachmentViewModel>();
        services.AddTransient<CadHazardAttachmentInfoViewModel>();
        services.AddTransient<CadHazardMediaViewerViewModel>();
        services.AddTransient<CadInvolvementsPeopleViewModel>();
        services.AddTransient<CadInvolvementsVehiclesViewModel>();
        services.AddTransient<CadIncidentAssignedUnitsViewModel>();
        services.AddTransient<CadIncidentHistoricUnitsViewModel>();
        services.AddTransient<CadIncidentUnitsViewModel>();
        services.AddTransient<CadPreviousIncidentsViewModel>();
        services.AddTransient<CadPreviousIncidentViewModel>();
        services.AddTransient<CadPreviousIncidentDialogViewModel>();
        services.AddTransient<CadIncidentQueriesViewModel>();
        services.AddTransient<CadIncidentReportsViewModel>();
        services.AddTransient<CopyIncidentToFormsMenuItem>();

        // Creating and editing incidents, and copying into them
        services.AddTransient<CreateIncidentDialogViewModel>();
        services.AddTransient<CreateIncidentFormViewModel>();
        services.AddTransient<EditIncidentOptionsViewModel>();
        services.AddTransient<EditIncidentDetailsDialogViewModel>();
        services.AddTransient<EditIncidentFormViewModel>();
        services.AddTransient<CadEditingProgressViewModel>();
        services.AddTransient<PersonEditDialogViewModel>();
        services.AddTransient<PersonEditFormViewModel>();
        services.AddTransient<VehicleEditDialogViewModel>();
        services.AddTransient<VehicleEditFormViewModel>();
        services.AddTransient<IGisCadBoundaryViewModel, GisCadBoundaryViewModel>();
        services.AddTransient<SelectEntitiesFromIncidentViewModel>();
        services.AddTransient<ICadCurrentIncidentEntityCopyService, CadCurrentIncidentEntityCopyService>();
        services.AddTransient<ICadEntityCopyMenuItemProvider, CadEntityCopyMenuItemProvider>();

        // Map: layers and basemaps, routing and address search
        services.AddTransient<LayersAndBasemapsViewModel>();
        services.AddTransient<MapRoutingViewModel>();
        services.AddTransient<AddressSearchRootViewModel>();
        services.AddTransient<AddressSearchViewModel>();
        services.AddTransient<AddressSearchDetailViewModel>();
        services.AddTransient<AddressSearchRoutingViewModel>();

        return services;
    }
}

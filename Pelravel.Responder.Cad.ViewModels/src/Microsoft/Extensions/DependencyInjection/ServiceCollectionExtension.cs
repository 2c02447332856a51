/*
 * Registers the CAD view models, menu and status-bar items, monitor sub-filters and helper
 * services with the dependency-injection container. Nearly all registrations are transient, so
 * each resolve builds a fresh instance along with fresh transient dependencies.
 * ICadBookOnStateViewModel is the exception: one instance is shared for the container's lifetime.
 * Several service types get more than one implementation. Resolving IEnumerable of such a type
 * yields all of them in registration order, while resolving the type alone yields the last one
 * registered. The namespace matches the container library's, so the extension method is visible
 * wherever IServiceCollection is in scope.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Factories;
using Pelravel.Responder.Cad.ViewModels.Involvements;
using Pelravel.Responder.Cad.ViewModels.MenuItems;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.PreviousIncidents;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.SignOut;
using Pelravel.Responder.Cad.ViewModels.StatusBarItems;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    /// <summary>
    /// Returns the same collection for chaining. AddTransient and AddSingleton append without
    /// checking existing entries, so calling this twice registers everything twice.
    /// </summary>
    public static IServiceCollection AddCadViewModelComponents(this IServiceCollection services)
    {
        // Menu Items (Creates)
        services.AddTransient<CreateMenuItem, StartSessionCreateMenuItem>();
        // For example, IEnumerable<CreateMenuItem> gives StartSessionCreateMenuItem then
        // IncidentCreateMenuItem, and a single CreateMenuItem resolves to IncidentCreateMenuItem.
        services.AddTransient<CreateMenuItem, IncidentCreateMenuItem>();

        // Menu Items (Navigation)
        services.AddTransient<NavigationMenuItem, CadNavigationMenuItem>();

        // StatusBar Items
        services.AddTransient<StatusBarItemViewModel, CadSessionStatusBarViewModel>();
        // Both status-bar items come back together when StatusBarItemViewModel is resolved as a
        // collection.
        services.AddTransient<StatusBarItemViewModel, CadIncidentAddressStatusBarViewModel>();

        // ViewModels (Cad)
        services.AddTransient<CadAssignedIncidentViewModel>();
        services.AddTransient<CadViewModel>();
        services.AddTransient<CadBookOnViewModel>();
        services.AddTransient<CadIncidentsViewModel>();
        services.AddTransient<CadExpandedIncidentViewModel>();
        services.AddTransient<CadIncidentDetailsViewModel>();
        services.AddTransient<CadIncidentDetailsFlyoutViewModel>();
        services.AddTransient<CadIncidentAdditionalDetailsViewModel>();
        services.AddTransient<CadIncidentDetailsDialogViewModel>();
        services.AddTransient<CadPreviousIncidentDialogViewModel>();
        services.AddTransient<CadIncidentMapViewModel>();
        services.AddTransient<CadPreviousIncidentViewModel>();
        services.AddTransient<CadPreviousIncidentsViewModel>();
        services.AddTransient<CadPreviousIncidentDetailsViewModel>();
        services.AddTransient<CadIncidentAssignedUnitsViewModel>();
        services.AddTransient<CadLocationViewModel>();
        services.AddTransient<CadMonitorViewModel>();
        services.AddTransient<ICadBookOffAction, CadBookOffAction>();
        services.AddTransient<CadIncidentCommentsViewModel>();
        services.AddTransient<CadInvolvementsPeopleViewModel>();
        services.AddTransient<CadInvolvementsVehiclesViewModel>();
        services.AddTransient<CadCategorizedUnitStatusCollection>();
        services.AddTransient<CadHazardsViewModel>();
        services.AddTransient<CadAssignedIncidentNotificationViewModel>();
        services.AddTransient<CadMonitorAreasViewModel>();
        services.AddTransient<CadIncidentAddressViewModel>();
        services.AddTransient<CadUnitStatusUpdateViewModel>();
        services.AddTransient<CadUnitStatusFieldViewModel>();
        services.AddTransient<CadCreateIncidentViewModel>();
        services.AddTransient<CadIncidentDispositionsViewModel>();
        services.AddTransient<CadIncidentDispositionViewModel>();
        services.AddTransient<CadUnitsViewModel>();
        services.AddTransient<CadUnitViewModel>();
        services.AddTransient<CadUnitPersonViewModel>();
        services.AddTransient<AssignedUnitsViewModel>();
        services.AddTransient<CadIncidentViewModel>();
        services.AddTransient<CadMonitorFilterViewModel>();
        // The four sub-filters are resolved together, in this order, when ICadMonitorSubFilter is
        // requested as a collection.
        services.AddTransient<ICadMonitorSubFilter, SubFilterIncidents>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterUnits>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterPriority>();
        services.AddTransient<ICadMonitorSubFilter, SubFilterMonitorAreas>();
        services.AddTransient<MyIncidentsTabViewModel>();
        services.AddTransient<MonitorTabViewModel>();
        services.AddTransient<SearchTabViewModel>();
        services.AddTransient<IncidentsAndUnitsSearchTabViewModel>();
        services.AddTransient<AddressSearchTabViewModel>();
        // Each flyout gets its own instance, so each one's event subscriptions belong to that
        // instance alone.
        services.AddTransient<AddressFlyoutViewModel>();
        services.AddTransient<ICadNotifier, CadNotifier>();
        services.AddTransient<IIncidentTransactionNotifier, IncidentTransactionNotifier>();
        services.AddTransient<EditIncidentOptionsViewModel>();
        services.AddTransient<EditIncidentDetailsDialogViewModel>();
        services.AddTransient<VehicleEditFormViewModel>();
        services.AddTransient<PersonEditFormViewModel>();
        services.AddTransient<CadEditingProgressViewModel>();
        services.AddTransient<ICadEntityCopyMenuItemProvider, CadEntityCopyMenuItemProvider>();
        services.AddTransient<ISignOutAware, CadSignOutAwareViewModel>();
        // Every consumer, including transient ones, receives this same instance, so book-on state
        // is shared across the application's view models.
        services.AddSingleton<ICadBookOnStateViewModel, CadBookOnStateViewModel>();
        services.AddTransient<CadUnitAssignedIncidentsViewModel>();
        return services;
    }
}

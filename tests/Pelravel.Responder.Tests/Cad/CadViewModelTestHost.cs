/*
 * Builds a dependency-injection host for CAD view-model tests. The view-model provider of
 * ViewModelTestHost gets the CAD and form view models, forwards each shared service type to the
 * provider of a CadTestHost made from the same root, and fills every other dependency with a fake.
 * The two providers therefore hand out the same CAD service instances. Tests resolve view models
 * through Get, and disposing the host tears down the view provider and then the CAD host.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.ViewModels;

namespace Pelravel.Responder.Tests.Cad;

/// <summary>
/// The CAD view models as AddCadViewModelComponents registers them, with the form view models of
/// AddDataModelViewModelComponents, on the view-model infrastructure of ViewModelTestHost, over the
/// CAD services of <see cref="CadTestHost"/> (whose gateway answers the CAD calls) and their user
/// session. What other parts or WPF hand in is a fake: the features (CAD enabled), the CAD
/// permissions (agency North), the comms status (connected), a map context that draws nothing and
/// a collection view that keeps its source, sorts and filter.
/// </summary>
internal sealed class CadViewModelTestHost : IAsyncDisposable
{
    /// <summary>The CAD services and what they stand on, which the view models share.</summary>
    private static readonly Type[] Shared =
    [
        typeof(ICadService), typeof(ICurrentUnitUpdateService), typeof(ICadCodedValueSource), typeof(ICadIdentityService),
        typeof(ICadActivePlansService), typeof(ICadBookOnFormFactory), typeof(ICadFormFactory), typeof(ICadStatusService),
        typeof(IIncidentNotificationService), typeof(ICadIncidentCreationService), typeof(IIdentitySource),
        typeof(ICodeTableService), typeof(IFieldContext), typeof(ICultureService), typeof(ICadProvisioningService),
        typeof(Infrastructure.System.Timers.ITimeProvider), typeof(Infrastructure.Identity.Session.IUserSessionService),
    ];

    /// <summary>
    /// Provider that view models are resolved from; its shared registrations read from Cad's
    /// provider.
    /// </summary>
    private readonly ViewModelTestHost _views;

    public CadViewModelTestHost(string root)
    {
        // Cad is assigned before the view provider is configured, because the forwarding
        // registrations below capture it.
        Cad = new CadTestHost(root);
        _views = new ViewModelTestHost(services =>
        {
            // Each shared type becomes a singleton factory that asks Cad's provider for its
            // instance, so a view model and the CAD services see the same object rather than a
            // second copy built by this provider.
            foreach (var type in Shared)
                services.AddSingleton(type, _ => Cad.Services.GetRequiredService(type));
            // Each Fake.Of pair names a member of the fake and the value or function that answers
            // it; nested fakes let code chain calls, such as map context to controller to graphics
            // layer controller, then AddLayer and AddGraphic, without meeting null.
            services
                .AddDataModelViewModelComponents()
                .AddCadViewModelComponents()
                .AddSingleton(Fake.Of<IFeatureService>(null, ("IsCadEnabled", true), ("IsCadOperationAvailable", true)))
                .AddSingleton(Fake.Of<IFeatureShortcutService>())
                .AddSingleton(Fake.Of<Pelravel.Responder.App.Services.Records.IIncidentRecordsService>(null, ("FormIncidentInfo", Fake.Of<Core.Configuration.Models.Agency.Forms.Info.Incident.IFormIncidentInfo>())))
                .AddSingleton(Fake.Of<Core.DataModel.Services.Presence.IPresenceService>())
                .AddSingleton(Fake.Of<IMappingPermissions>())
                .AddTransient(_ => Fake.Of<IMapContext>(null, ("Controller", Fake.Of<IMapController>(null,
                    ("LocationDisplayController", Fake.Of<IMapLocationDisplayController>()),
                    ("GraphicsLayerController", Fake.Of<IMapGraphicsLayerController>(null, ("AddLayer", Fake.Of<IMapGraphicsLayer>(null, ("AddGraphic", Fake.Of<IMapGraphic>())))))))))
                .AddSingleton(Fake.Of<IPermissionService>(null, ("CadPermissions", Fake.Of<Core.Configuration.Services.Permissions.Cad.ICadPermissions>(null,
                    ("AllowedAgencies", new Dictionary<string, Core.Configuration.Services.Permissions.Cad.CadAgency> { ["north"] = new() { Key = "north" } })))))
                .AddSingleton(Fake.Of<ICommsStatusManager>(null, ("Status", CommsStatus.Connected)))
                .AddSingleton(Fake.Of<Core.Preferences.ViewModels.LightDarkMode.ILightDarkModeViewModel>())
                .AddSingleton(Fake.Of<ICollectionViewManager>(null,
                    ("GetDefaultView", (Func<object?[], object?>)(args => View<ICollectionView>(args[0]!))),
                    ("GetListView", (Func<object?[], object?>)(args => View<IListCollectionView>(args[0]!)))));
        });
    }

    /// <summary>
    /// CAD services, gateway and user session that the view models stand on; tests use it to script
    /// or inspect the CAD side.
    /// </summary>
    public CadTestHost Cad { get; }

    /// <summary>
    /// Resolves from the view provider, so shared types come back as Cad's instances.
    /// </summary>
    public T Get<T>() where T : notnull => _views.Get<T>();

    public async ValueTask DisposeAsync()
    {
        // The view provider is disposed first, while the Cad services its forwarding registrations
        // reach are still alive.
        _views.Dispose();
        await Cad.DisposeAsync();
    }

    /// <summary>
    /// Builds one collection view over the given source, used for both GetDefaultView and
    /// GetListView.
    /// </summary>
    private static T View<T>(object source) where T : class, ICollectionView
    {
        // Captured by both the Filter getter and set_Filter, so a predicate assigned to the view
        // reads back from it; each view gets its own variable.
        Predicate<object>? filter = null;
        // The sort, group and live-property collections are new for every view, so changes to one
        // view never show up on another.
        return Fake.Of<T>(null,
            ("SourceCollection", source),
            ("SortDescriptions", new ObservableCollection<SortDescription>()),
            ("GroupDescriptions", new ObservableCollection<PropertyGroupDescription>()),
            ("LiveSortingProperties", new ObservableCollection<string>()),
            ("LiveGroupingProperties", new ObservableCollection<string>()),
            ("LiveFilteringProperties", new ObservableCollection<string>()),
            ("Filter", (Func<object?[], object?>)(_ => filter)),
            ("set_Filter", (Func<object?[], object?>)(args => filter = (Predicate<object>?)args[0])));
    }
}

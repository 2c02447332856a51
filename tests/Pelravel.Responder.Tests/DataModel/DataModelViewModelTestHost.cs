using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Tests.PendingTask;
using Pelravel.Responder.Tests.ViewModels;
using static Pelravel.Responder.Tests.Mapping.MappingTestHost;

namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// One run of the program with the form engine and the data model view models as the host
/// registers them, on the view-model infrastructure of ViewModelTestHost and the settings of
/// appsettings.json. What other parts hand in is replaced: the agency spec and its code tables
/// (read from the test's JSON), the signed-in user, features, permissions, CAD, RMS search, the
/// streaming channel's socket (<see cref="Socket"/>) and what it pushes (<see cref="Stream"/>),
/// the light or dark mode, the GIS address search and verification (<see cref="Gis"/>), the map
/// (<see cref="MapStandIn"/>) and WPF's collection views (a view that applies its filter).
/// A form is opened as the program opens one: its view model tree through the context's factories.
/// </summary>
internal sealed class DataModelViewModelTestHost : IDisposable
{
    /// <summary>
    /// Static, so appsettings.json is read from the working directory once, when the type is first
    /// used, and shared by every host; AddJsonFile without the optional flag throws if the file is
    /// absent.
    /// </summary>
    private static readonly IConfiguration s_appSettings = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build();

    /// <summary>
    /// Owns the container; every Get and OpenForm resolves through it, and Dispose releases it.
    /// </summary>
    private readonly ViewModelTestHost _host;

    /// <summary>
    /// A test can pass its own spec JSON, often the default text with one fragment replaced, to
    /// change one form rule.
    /// </summary>
    public DataModelViewModelTestHost(string specJson = ViewModelSpecJson.Spec)
    {
        // Spec must be set before the container is built: CodeTables.Create(Spec) below reads it
        // at once, not lazily.
        Spec = new SpecRoot(JsonConvert.DeserializeObject<SpecDto>(specJson, NewtonsoftSerializerSettings.DefaultSettings())!);
        // One switch object serves as both the comms status manager and the network info service,
        // so both interfaces resolve to the same state.
        var comms = new PendingTaskTestHost.CommsSwitch();
        // The user stub answers only its Id and LastName getters; the identity source registered
        // below returns this same object.
        var user = Answering.Create<IUser>(new() { ["get_Id"] = () => "officer-1", ["get_LastName"] = () => "Doe" });
        // Microsoft.Extensions.DependencyInjection resolves the last registration of a service
        // type. Any replacement listed after an Add*Components call therefore wins over what that
        // call registers for the same type. The map context is transient, so each resolve gets a
        // fresh MapStandIn. The GIS lambdas always return the one Gis instance.
        _host = new ViewModelTestHost(services => services
            .AddSingleton(s_appSettings)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddSingleton<ICommsStatusManager>(comms)
            .AddSingleton<INetworkInfoService>(comms)
            .AddDataModelComponents()
            .AddDataModelViewModelComponents()
            .AddSingleton<ICollectionViewManager>(new CollectionViews())
            .AddTransient(_ => MapStandIn.Create<IMapContext>())
            .AddSingleton(MapStandIn.Create<IMapLocationService>())
            .AddSingleton(MapStandIn.Create<ILightDarkModeViewModel>())
            .AddTransient<IGisServiceAddressSearch>(_ => Gis)
            .AddTransient<IGisServiceAddressVerification>(_ => Gis)
            .AddSingleton(new Lazy<IIdentitySource>(() => Answering.Create<IIdentitySource>(new() { ["get_User"] = () => user })))
            .AddSingleton(Answering.Create<ISpecService>(new() { ["get_AvailableSpec"] = () => Spec }))
            .AddSingleton(CodeTables.Create(Spec))
            .AddSingleton(Answering.Create<IFeatureService>(new()))
            .AddSingleton(Answering.Create<IPermissionService>(new()))
            .AddSingleton(Answering.Create<ICadAvailabilityService>(new() { ["get_HasCurrentIncidentWithDetails"] = () => false }))
            .AddSingleton(Answering.Create<IEntitySearchService>(new()))
            .AddGatewayClientsComponents()
            .AddSingleton<IClientWebSocketService>(Socket)
            .AddSingleton<IStreamingResponseRegister>(Stream));
    }

    /// <summary>
    /// The parsed spec shared by the ISpecService stub, the code table proxy and OpenForm.
    /// </summary>
    public ISpecRoot Spec { get; }

    /// <summary>
    /// Tests fill its Addresses before typing and read its Requests afterwards.
    /// </summary>
    public GisAddresses Gis { get; } = new();

    public Distribution.DistributionTestHost.PushedStream Stream { get; } = new();

    public GatewayClients.GatewayClientsTestHost.FakeSocket Socket { get; } = new();

    /// <summary>
    /// Resolves from the inner container; `notnull` matches the container's Get constraint.
    /// </summary>
    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>
    /// A new form of the spec, activated for editing, shown as the program shows one: a simple form
    /// view model over the form's sections, whose view models the factories build, with the magic
    /// mode of the form on its context.
    /// </summary>
    public (DataModelTestHost.SpecForm Form, SectionsFormViewModel ViewModel) OpenForm(JToken? data = null, string name = "offence")
    {
        // The form is looked up by its spec name; "offence" is the default.
        var formSpec = Spec.Forms[name];
        // Builds one engine section per spec section through the registered section factory, with
        // the form's behaviours from the behaviour factory. The form engine therefore runs exactly
        // as registered.
        var form = new DataModelTestHost.SpecForm(formSpec, formSpec.Sections.Select(Get<ISectionFactory>().CreateSection).ToList(),
            Get<IExpressionEvaluator>(), Get<ILogger<BaseEditableForm<IInternalSection, ISection>>>(),
            Get<IFormBehaviourFactory>().CreateBehaviours(formSpec));
        // With no data the form takes its spec defaults; otherwise the JSON is bound through its
        // data bindings.
        if (data == null)
            form.LoadDefaultValue();
        else
            form.LoadValue(data, BindingType.Data);
        var context = Get<IFormViewModelContext>();
        // The magic mode view model is put on the context before the form view model is built from
        // that context. It is given the view model before the view model receives the form.
        context.FormMagicMode = Get<IMagicModeViewModel>();
        var viewModel = new SectionsFormViewModel(Get<ILogger<BaseSimpleFormViewModel<IEditableForm>>>(), context);
        context.FormMagicMode.Initialize(viewModel);
        viewModel.Initialize(form);
        // Both are returned so a test can check the engine's values and JSON alongside what the
        // view models show.
        return (form, viewModel);
    }

    public void Dispose() => _host.Dispose();

    /// <summary>The view model of a form that shows its sections, as the records part builds one.</summary>
    internal sealed class SectionsFormViewModel(ILogger<BaseSimpleFormViewModel<IEditableForm>> logger, IFormViewModelContext context)
        : BaseSimpleFormViewModel<IEditableForm>(logger, context)
    {
        /// <summary>
        /// The form's top-level fields are its root node's children, the sections; the cast throws
        /// if the form is not an IRootNode&lt;ISection&gt;.
        /// </summary>
        protected override IEnumerable<IField> GetFormFields(IEditableForm form) => ((IRootNode<ISection>)form).Children;

        /// <summary>
        /// Searches one level down: each section-like composite view model's fields, by name and
        /// type. Single throws when no field matches or more than one does, so a field nested
        /// deeper than a section is not found.
        /// </summary>
        public T Field<T>(string name) => Fields.OfType<ICompositeNodeViewModel>().SelectMany(s => s.Fields).OfType<INodeViewModel>()
            .Where(f => f.Name == name).OfType<T>().Single();
    }

    /// <summary>The GIS (Core.LocationServices.Internal): suggests and verifies from its address list.</summary>
    internal sealed class GisAddresses : IGisServiceAddressSearch, IGisServiceAddressVerification
    {
        /// <summary>
        /// Candidate addresses a test supplies; searches filter this list.
        /// </summary>
        public List<GisAddress> Addresses { get; } = [];
        /// <summary>
        /// Each search request in the order received, for tests that check what was asked.
        /// </summary>
        public List<GisAddressRequest> Requests { get; } = [];

        public Task GetSuggestedAddressesAsync(GisAddressRequest request, Action<IGisSuggestedAddressResults> successAction)
        {
            Requests.Add(request);
            // A case-insensitive prefix match on the typed text, with null treated as "", which
            // matches every address. For example, "12" matches both "12 Main St" and "120 Oak
            // Ave". The callback runs before the task is returned.
            successAction(new SuggestedAddresses(Addresses.Where(a => a.Address.StartsWith(request.Address ?? "", StringComparison.OrdinalIgnoreCase)).ToList()));
            return Task.CompletedTask;
        }

        public Task VerifySuggestAddressAsync(IGisSuggestAddressResult suggestAddress, bool useLookupBoundary,
            Action<IGisVerifyAddressResult> successAction, string? cadAgencyKey = null)
        {
            // Expects the suggestion to be one of this list's GisAddress records. `with` returns a
            // verified copy and leaves the entry in Addresses unverified.
            successAction(((GisAddress)suggestAddress) with { IsVerified = true });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reverse lookup from a location is not answered; calling it throws.
        /// </summary>
        public Task LookupAddressForLocationAsync(GisLookupRequest locationRequest, Action<IGisVerifyAddressResult> successAction) =>
            throw new NotSupportedException();

        public void Cancel() { }
        public void Dispose() { }

        private sealed record SuggestedAddresses(IReadOnlyCollection<IGisSuggestAddressResult> Suggestions) : IGisSuggestedAddressResults
        {
            public bool HasError => false;
        }
    }

    internal sealed record GisAddress(string Address, string City, string State, string ZipCode, double Lat, double Lng, bool IsVerified = false)
        : IGisSuggestAddressResult, IGisVerifyAddressResult
    {
        /// <summary>
        /// Shown as the address joined to its city, for example "1 Main St, Springfield".
        /// </summary>
        public string AddressMatch => $"{Address}, {City}";
        /// <summary>
        /// These strings are returned as null despite their non-nullable types.
        /// </summary>
        public string LocationName => null!;
        public string LocationMark => null!;
        public string Jurisdiction => "WA";
        public string ReportingDistrict => null!;
        public IReadOnlyCollection<IGisCadBoundary> AddressCadBoundaries => [];
        /// <summary>
        /// Explicit implementations expose the record's double coordinates as the interface's
        /// nullable ones.
        /// </summary>
        double? IGisVerifyAddressResult.Lat => Lat;
        double? IGisVerifyAddressResult.Lng => Lng;
    }

    /// <summary>The code table service (Core.Configuration.Internal): the spec's code tables.</summary>
    public class CodeTables : DispatchProxy
    {
        /// <summary>
        /// DispatchProxy constructs the proxy itself with no arguments, so the spec is set right
        /// after creation in Create.
        /// </summary>
        private ISpecRoot _spec = null!;

        public static ICodeTableService Create(ISpecRoot spec)
        {
            // The proxy is typed as the interface, so it is cast through object to reach the
            // CodeTables instance.
            var proxy = Create<ICodeTableService, CodeTables>();
            ((CodeTables)(object)proxy)._spec = spec;
            return proxy;
        }

        /// <summary>
        /// Only GetCodeTable is answered: its first argument is the table name looked up in the
        /// spec's CodeTables. Any other member throws with its name.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod!.Name == "GetCodeTable"
            ? _spec.CodeTables[(string)args![0]!]
            : throw new NotSupportedException(targetMethod.Name);
    }

    /// <summary>
    /// The map (Core.Mapping.ViewModels.ArcGis), whose controllers reach WPF when they are
    /// destroyed: keeps what is set on it and hands out one stand-in for each part asked for.
    /// </summary>
    public class MapStandIn : DispatchProxy
    {
        /// <summary>
        /// Keyed by property name without its get_/set_ prefix, or by the method name. Overloads of
        /// one method therefore share an entry.
        /// </summary>
        private readonly Dictionary<string, object?> _values = new();

        public static T Create<T>() where T : class => Create<T, MapStandIn>();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            var name = targetMethod!.Name;
            // A setter stores its argument under the property name, so a later getter returns it.
            if (name.StartsWith("set_"))
                return _values[name[4..]] = args![0];
            var key = name.StartsWith("get_") ? name[4..] : name;
            var type = targetMethod.ReturnType;
            // The first request for an interface-typed member that holds no value creates a nested
            // MapStandIn and stores it. Repeated gets, for example of a controller, return the
            // same object.
            if (!_values.TryGetValue(key, out var value) && type.IsInterface)
                _values[key] = value = Create(type, typeof(MapStandIn));
            // When nothing is stored, value types get their default instance, and void and
            // reference types get null. A property explicitly set to null stays null, because
            // TryGetValue finds the entry.
            return value ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
        }
    }

    /// <summary>WPF's collection views (Infrastructure.ViewModels.Internal.Windows): the source through the filter.</summary>
    private sealed class CollectionViews : ICollectionViewManager
    {
        /// <summary>
        /// Each call wraps the collection in a new View, so views do not share filters.
        /// </summary>
        public ICollectionView GetDefaultView(IEnumerable collection) => View.Create(collection);
        /// <summary>
        /// List views are not supported; asking for one throws.
        /// </summary>
        public IListCollectionView GetListView(IList list) => throw new NotSupportedException();
    }

    public class View : DispatchProxy
    {
        private IEnumerable _source = null!;
        /// <summary>
        /// Null means every item passes.
        /// </summary>
        private Predicate<object>? _filter;

        public static ICollectionView Create(IEnumerable source)
        {
            var proxy = Create<ICollectionView, View>();
            ((View)(object)proxy)._source = source;
            return proxy;
        }

        /// <summary>
        /// Evaluated afresh on each use, so Count and enumeration follow the current source
        /// contents and filter without a Refresh. Sorting and grouping are never applied.
        /// </summary>
        private IEnumerable<object> Items => _source.Cast<object>().Where(x => _filter?.Invoke(x) ?? true);

        /// <summary>
        /// Sort, group and live-filtering collections are new and empty on each call, so anything
        /// added to them is dropped. CollectionChanged subscriptions are ignored, so the view never
        /// raises changes. Any member not listed throws.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod!.Name switch
        {
            "set_Filter" => _filter = (Predicate<object>?)args![0],
            "get_Count" => Items.Count(),
            "GetEnumerator" => Items.GetEnumerator(),
            "get_SortDescriptions" => new ObservableCollection<SortDescription>(),
            "get_GroupDescriptions" => new ObservableCollection<PropertyGroupDescription>(),
            "get_LiveFilteringProperties" => new ObservableCollection<string>(),
            "set_IsLiveFiltering" or "Refresh" or "Destroy" or "add_CollectionChanged" or "remove_CollectionChanged" => null,
            _ => throw new NotSupportedException(targetMethod.Name)
        };
    }
}

/*
 * Builds a dependency-injection container that registers the form engine together with the system,
 * identity and pending-task components, and replaces each outside dependency with a fake. Fakes
 * are made by Answering.Create from a map of member names to delegates, and the spec fake returns
 * the SpecRoot parsed from the test's JSON. CreateForm joins one form spec with its sections and
 * behaviours, loads defaults or given data, and activates the form for editing. SpecForm and
 * EntityMetadata supply the form class and the per-form entity link state. DisposeAsync disposes
 * the container and every service it created.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.PendingTask;
using static Pelravel.Responder.Tests.Mapping.MappingTestHost;

namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// The form engine as the host registers it, over the system, identity and pending-task parts.
/// What other parts hand in is replaced: the agency spec (read from the test's JSON as the
/// configuration part reads it), code tables, features, permissions, the current CAD incident, the
/// signed-in user, the RMS entity search and the comms status. A form is joined as the records part
/// joins it: sections from the section factory, behaviours from the form behaviour factory.
/// </summary>
internal sealed class DataModelTestHost : IAsyncDisposable
{
    private readonly ServiceProvider _services;

    public DataModelTestHost(string specJson = FormSpecJson.Spec)
    {
        // The spec JSON is deserialized with the program's Newtonsoft settings and wrapped once;
        // the spec fake returns this same instance.
        Spec = new SpecRoot(JsonConvert.DeserializeObject<SpecDto>(specJson, NewtonsoftSerializerSettings.DefaultSettings())!);
        // Registered components that read IConfiguration find these entity-search runner settings.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["EntitySearch:RmsSearchRunner:Name"] = "RmsSearch",
            ["EntitySearch:RmsSearchRunner:RequireSessionStarted"] = "true",
        }).Build();
        // Keys use the CLR getter names, so get_Id answers the Id property.
        var user = Answering.Create<IUser>(new() { ["get_Id"] = () => "officer-1", ["get_LastName"] = () => "Doe" });
        _services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddPendingTaskInfrastructureComponents()
            .AddDataModelComponents()
            .AddSingleton<ICommsStatusManager>(Comms)
            .AddSingleton<INetworkInfoService>(Comms)
            .AddSingleton(new Lazy<IIdentitySource>(() => Answering.Create<IIdentitySource>(new() { ["get_User"] = () => user })))
            .AddSingleton(Answering.Create<ISpecService>(new()
            {
                ["get_AvailableSpec"] = () => Spec,
                ["GetSpecAsync"] = () => Task.FromResult<ISpecRoot>(Spec),
            }))
            .AddSingleton(Answering.Create<ICodeTableService>(new() { ["GetCodeTable"] = () => null }))
            .AddSingleton(Answering.Create<IFeatureService>(new() { ["IsBarcodeScanningEnabled"] = () => true }))
            .AddSingleton(Answering.Create<IPermissionService>(new()))
            .AddSingleton(Answering.Create<ICadAvailabilityService>(new() { ["get_HasCurrentIncidentWithDetails"] = () => false }))
            .AddSingleton(Answering.Create<IEntitySearchService>(new() { ["TryCreateQuery"] = () => false }))
            .BuildServiceProvider();
    }

    public ISpecRoot Spec { get; }
    public PendingTaskTestHost.CommsSwitch Comms { get; } = new();

    public T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>A new form of the spec, with its defaults, activated for editing.</summary>
    public SpecForm CreateForm(string name = "incident", JToken? data = null)
    {
        var formSpec = Spec.Forms[name];
        // Each section spec becomes a section through the registered factory, kept in spec order.
        var sections = formSpec.Sections.Select(Get<ISectionFactory>().CreateSection).ToList();
        var form = new SpecForm(formSpec, sections, Get<IExpressionEvaluator>(),
            Get<ILogger<BaseEditableForm<IInternalSection, ISection>>>(),
            Get<IFormBehaviourFactory>().CreateBehaviours(formSpec));
        // With no data, the form takes its defaults; otherwise the data is loaded as Data
        // bindings. Either way, values are loaded before Activate.
        if (data == null)
            form.LoadDefaultValue();
        else
            form.LoadValue(data, Core.Configuration.Models.Shared.Binding.BindingType.Data);
        form.Activate(ActivationReason.Edit);
        return form;
    }

    public ValueTask DisposeAsync() => _services.DisposeAsync();

    /// <summary>The records part's form, less its workflow: the sections of one form spec.</summary>
    internal sealed class SpecForm(
        FormSpec spec,
        IReadOnlyCollection<IInternalSection> sections,
        IExpressionEvaluator expressionEvaluator,
        ILogger<BaseEditableForm<IInternalSection, ISection>> logger,
        IFormBehaviours behaviours)
        : BaseEditableForm<IInternalSection, ISection>(spec, sections, expressionEvaluator, logger, behaviours),
            IEntityMetadataProvider
    {
        /// <summary>
        /// Each form has its own metadata collection, so link state is never shared between forms.
        /// </summary>
        public IEntityMetadataCollection EntityMetadataCollection { get; } = new EntityMetadata();

        /// <summary>
        /// An unknown path returns null for a reference type and throws for a value type; a node of
        /// another type throws InvalidCastException.
        /// </summary>
        public TField Field<TField>(string path) => (TField)FindNode(path)!;
    }

    /// <summary>The records part's entity metadata of a form: the link state of each entity record.</summary>
    private sealed class EntityMetadata : IEntityMetadataCollection
    {
        private readonly Dictionary<string, IEntityMetadata> _items = new();

        public event InternalUpdateEvent<IFormUpdateContext>? InternalUpdated;

        /// <summary>
        /// An unknown id returns null despite the null-forgiving operator.
        /// </summary>
        public IEntityMetadata GetEntityMetadata(string id) => _items.GetValueOrDefault(id)!;

        public void RemoveEntityMetadata(string id, IFormUpdateContext context)
        {
            // The event is raised only when an entry was actually removed.
            if (_items.Remove(id))
                context.FireEvent(InternalUpdated);
        }

        public void SetEntityMetadata(string id, MasterEntity entity, EntityLinkState state, IFormUpdateContext context)
        {
            // The entry for the id is overwritten, and the event is raised even when the state did
            // not change.
            _items[id] = new Metadata(id, entity, state);
            context.FireEvent(InternalUpdated);
        }

        private sealed record Metadata(string Id, MasterEntity Entity, EntityLinkState LinkedState) : IEntityMetadata
        {
            /// <summary>
            /// No receipt is ever recorded, so LastReceipt is always null.
            /// </summary>
            public IVictimReceiptMetaData? LastReceipt => null;
        }
    }
}

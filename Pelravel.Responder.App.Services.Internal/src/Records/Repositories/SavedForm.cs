/*
 * Defines the stored shape of a form together with its sync flags and its not-yet-sent history,
 * and the repository that persists it keyed by ClientId. Unsent history is kept as one list of
 * type-tagged wrapped entries, and read-only properties split it back into typed views. Records
 * tagged with meta version 2 are read as SavedFormV2 and converted through UpgradeToV3.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.App.Services.Internal.Records.Repositories.Upgrades;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Pelravel.Responder.App.Services.Internal.Records.Repositories.V2Forms;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories;

public class SavedForm
{
    /// <summary>
    /// Leaves FormDto and ClientId unset until the properties are assigned.
    /// </summary>
    public SavedForm()
    {
        
    }

    public SavedForm(
        string clientId,
        FormV3 dto,
        SendStatus sendStatus,
        DeleteStatus deleteStatus,
        bool isManagedByDistribution,
        bool isRequiredForConflictResolution,
        bool isOnServer,
        WorkspaceState workspaceState,
        ICollection<string>? amsPaths,
        DateTimeOffset? expiryDate,
        bool isLocallyCreated)
    {
        ClientId = clientId;
        FormDto = dto;
        SendStatus = sendStatus;
        DeleteStatus = deleteStatus;
        IsManagedByDistribution = isManagedByDistribution;
        IsRequiredForConflictResolution = isRequiredForConflictResolution;
        IsOnServer = isOnServer;
        WorkspaceState = workspaceState;
        AmsPaths = amsPaths;
        ExpiryDate = expiryDate;
        IsLocallyCreated = isLocallyCreated;
    }

    public ICollection<string>? AmsPaths { get; set; }

    public DateTimeOffset? ExpiryDate { get; set; }

    /// <summary>
    /// Enums are stored by name, so renaming a member breaks reading existing records while
    /// reordering members does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public WorkspaceState WorkspaceState { get; set; }

    public bool IsOnServer { get; set; }

    public bool IsRequiredForConflictResolution { get; set; }

    public bool IsManagedByDistribution { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public DeleteStatus DeleteStatus { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public SendStatus SendStatus { get; set; }

    public FormV3 FormDto { get; set; }

    /// <summary>
    /// The constructor leaves this null.
    /// </summary>
    public WorkflowState? ServerWorkflowState { get; set; }

    public string ClientId { get; set; }

    public bool IsLocallyCreated { get; set; }

    /// <summary>
    /// Serialized as UnsentHistory. All typed unsent views below are computed from this one list
    /// and are never stored themselves.
    /// </summary>
    [JsonProperty(PropertyName = "UnsentHistory")]
    public List<WrappedStatusChangeHistory>? IdWrappedUnsentHistory { get; set; }

    [JsonIgnore]
    public List<RecentStatusChangeHistory> UnsentStateChangeHistory => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.StateChange, w => w.StateChange);

    [JsonIgnore]
    public List<CopyFromV3> UnsentCopyFromHistory => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.CopyFrom, w => w.CopyFrom);

    [JsonIgnore]
    public List<VictimReceipt> UnsentIssuedVictimReceipts => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.IssuedVictimReceipt, w => w.IssuedVictimReceipt);

    /// <summary>
    /// Only the first workflow request entry is exposed, or null when there is none.
    /// </summary>
    [JsonIgnore]
    public WorkflowRequest? UnsentWorkflowRequest => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.WorkflowRequest, w => w.WorkflowRequest).FirstOrDefault();
    
    /// <summary>
    /// False when the list is null or empty, and counts entries of every type.
    /// </summary>
    [JsonIgnore]
    public bool HasAnyUnsentHistory => IdWrappedUnsentHistory?.Any() == true;

    /// <summary>
    /// Builds a new list on each call, so adding to a returned list does not change the stored
    /// history. An entry whose type matches but whose selected payload is null shows up as a null
    /// element, which the null-forgiving operator hides.
    /// </summary>
    private List<T> GetUnsentHistory<T>(WrappedStatusChangeHistory.ChangeHistoryType type, Func<WrappedStatusChangeHistory, T?> selector)
    {
        return IdWrappedUnsentHistory.ToNonNull()
                           .Where(w => w.Type == type)
                           .Select(selector)
                           .ToList()!;
    }

    /// <summary>
    /// Requires FormDto and its Meta to be set; on an instance built by the parameterless
    /// constructor this throws NullReferenceException.
    /// </summary>
    [JsonIgnore]
    public string FormId => FormDto.Meta.DocumentId;
}

public class SavedFormRepository : BaseCollectionRepositoryUpgradable<SavedForm>, ISavedFormRepository
{
    public SavedFormRepository(ILogger<SavedFormRepository> logger, IObjectDatabase objectDatabase)
        : base(RepositoryScope.UserInAgency, objectDatabase, logger, ItemType.Form, "Records", "Forms")
    {
    }

    /// <summary>
    /// Records are keyed by ClientId, not by FormId.
    /// </summary>
    protected override string GetId(SavedForm value) => value.ClientId;

    private static readonly Version s_currentV3MetaVersion = new(3, 0, 0, 0);
    private static readonly Version s_v2MetaVersion = new(2, 0, 0, 0);

    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedForm> builder)
    {
        builder.SetupCurrent(s_currentV3MetaVersion);
        builder.SetupObjectUpgrade<SavedFormV2>(s_v2MetaVersion, V2ToV3Converter);
    }

    private static SavedForm V2ToV3Converter(SavedFormV2 v2SavedForm) => v2SavedForm.UpgradeToV3();
}

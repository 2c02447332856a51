/*
 * Holds the record-level metadata of a composite field: its own id, a master index id, a central
 * index id, other ids keyed by type, and a sealed flag. The metadata is persisted as a
 * CompositeFieldMetaDto at the binding's record meta path. InitializeParent must run first,
 * because the entity checks dereference the parent and the initial ids are generated there. For
 * master index entities, the id is also the key of a Linked or Unlinked entry in the root node's
 * entity metadata collection, so changing the id moves that entry. Id setters record a change only
 * when the value differs, while the sealed flag raises events instead.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class CompositeFieldMeta : IInternalCompositeFieldMeta
{
    private readonly IJsonPathUtils _pathUtils;
    
    /// <summary>
    /// Null until InitializeParent runs; the members that use it with the null-forgiving operator
    /// would throw before then.
    /// </summary>
    private ICompositeField? _parent;
    
    private string? _id;
    private string? _masterIndexId;
    private string? _centralIndexId;
    /// <summary>
    /// Keyed by id type; the central index id is kept apart in its own field and is never stored
    /// here.
    /// </summary>
    private Dictionary<string, string>? _otherIds;
    /// <summary>
    /// Kept nullable so an absent flag stays absent when saved, since the DTO omits nulls; IsSealed
    /// treats null like false.
    /// </summary>
    private bool? _isSealed;

    public event InternalUpdateEvent<IFormUpdateContext>? InternalIsSealedChanged;
    public event EventHandler? IsSealedChanged;
    
    public CompositeFieldMeta(IJsonPathUtils pathUtils)
    {
        _pathUtils = pathUtils;
    }

    public void InitializeParent(IInternalCompositeField parent)
    {
        _parent = parent;
        InitializeIds();
    }

    public void Activate(IFormUpdateContext context)
    {
    }

    public void Deactivate(IFormUpdateContext context)
    {
    }

    public string? Id => _id;
    public string? MasterIndexId => _masterIndexId;
    public string? CentralIndexId => _centralIndexId;
    public bool IsSealed => _isSealed == true;

    private bool HasMasterIndexId => !string.IsNullOrEmpty(_masterIndexId);
    private MasterEntity? MasterEntity => _parent!.GetMasterEntity();
    private IEntityMetadataCollection? EntityMetadataCollection => _parent!.RootNode!.GetEntityMetadataCollection();
    private bool IsMasterIndexEntity => MasterEntity.IsMasterIndexEntity();
    
    /// <summary>
    /// Fresh GUIDs are assigned directly, without recording a change or creating a link entry; the
    /// central index id is generated only for master index entities. Loaded values later replace
    /// these through the setters.
    /// </summary>
    private void InitializeIds()
    {
        _id = NewId();
        if (IsMasterIndexEntity)
        {
            _centralIndexId = NewId();
        }
    }
    
    public void ResetToDefaultValue(IFormUpdateContext context)
    {
        // Reset clears only the master index id; the record id and central index id stay.
        SetMasterIndexId(null, context);
        SetEntityLinkState(EntityLinkState.Unlinked, context);
    }

    /// <summary>
    /// Leaves every id as it is and only marks the entry Unlinked.
    /// </summary>
    public void LoadDefaultValue(IFormUpdateContext context)
    {
        SetEntityLinkState(EntityLinkState.Unlinked, context);
    }

    public void LoadValues(JToken root, IRecordBinding binding, IFormUpdateContext context)
    {
        // Without a record meta path nothing is read, but the id check below still runs.
        if (binding.RecordMetaPath != null)
        {
            CompositeFieldMetaDto? dto = _pathUtils.LoadObject<CompositeFieldMetaDto>(root, binding.RecordMetaPath);
            if (dto != null)
            {
                FromDto(dto, context);
            }
        }

        // If no id came from the DTO or it is empty, a new GUID goes through SetId so the link
        // entry is moved and the change is recorded.
        if (string.IsNullOrEmpty(Id))
        {
            SetId(NewId(), context);
        }
    }

    public void SaveValues(JToken root, IRecordBinding binding, NodeSaveOptions saveOptions)
    {
        if (binding.RecordMetaPath != null)
        {
            CompositeFieldMetaDto dto = ToDto(saveOptions);
            _pathUtils.SaveObject(root, binding.RecordMetaPath, dto);
        }
    }

    private void FromDto(CompositeFieldMetaDto dto, IFormUpdateContext context)
    {
        if (dto.Id != null)
        {
            SetId(dto.Id, context);
        }

        // The central index id is replaced only when the DTO carries one, so the value generated
        // at initialisation survives otherwise. The master index id, other ids and sealed flag
        // below are set even when the DTO holds null, which clears them.
        string? centralIndexId = dto.GetCentralIndexId();
        if (centralIndexId != null)
        {
            SetCentralIndexId(centralIndexId, context);
        }
        
        SetMasterIndexId(dto.MasterIndexId, context);
        SetOtherIds(dto.GetOtherIdsExceptCentralIndexId(), context);
        SetIsSealed(dto.IsSealed, context);

        // Linked only when this is a master index entity and a non-empty master index id was
        // loaded; otherwise the state set by SetId or earlier remains.
        if (IsMasterIndexEntity && HasMasterIndexId)
        {
            SetEntityLinkState(EntityLinkState.Linked, context);
        }
    }
    
    private CompositeFieldMetaDto ToDto(NodeSaveOptions saveOptions)
    {
        var dto = new CompositeFieldMetaDto
        {
            Id = _id,
            MasterIndexId = _masterIndexId,
            IsSealed = _isSealed,
        };
        // A copy-only save keeps the id, master index id and sealed flag but leaves out the
        // central index id and other ids.
        if (!saveOptions.OnlyCopyable)
        {
            dto.AddCentralIndexId(_centralIndexId);
            dto.AddOtherIds(_otherIds);
        }

        return dto;
    }

    /// <summary>
    /// For a master index entity whose data has IsRmsData set, the entity's id becomes the master
    /// index id and the entry is Linked. Otherwise the state is reset to Unlinked only when no
    /// metadata exists yet under this id, so an existing state is kept.
    /// </summary>
    public void SetEntityData(IEntityData entity, IFormUpdateContext context)
    {
        if (IsMasterIndexEntity && entity.IsRmsData)
        {
            SetMasterIndexId(entity.Id, context);
            SetEntityLinkState(EntityLinkState.Linked, context);
        }
        else if (GetEntityMetadata() == null)
        {
            SetEntityLinkState(EntityLinkState.Unlinked, context);
        }
    }

    private void SetId(string id, IFormUpdateContext context)
    {
        // The old entry is removed while Id still holds the old key, then re-created as Unlinked
        // under the new one: changing "a" to "b" drops the entry for "a" and adds an Unlinked
        // entry for "b".
        if (!Equals(_id, id))
        {
            RemoveEntityLinkState(context);
            _id = id;
            SetEntityLinkState(EntityLinkState.Unlinked, context);
            context.RecordChange();
        }
    }
    
    private void SetMasterIndexId(string? masterIndexId, IFormUpdateContext context)
    {
        if (!Equals(_masterIndexId, masterIndexId))
        {
            _masterIndexId = masterIndexId;
            context.RecordChange();
        }
    }
    
    private void SetCentralIndexId(string? centralIndexId, IFormUpdateContext context)
    {
        if (!Equals(_centralIndexId, centralIndexId))
        {
            _centralIndexId = centralIndexId;
            context.RecordChange();
        }
    }
    
    private void SetOtherIds(Dictionary<string, string>? otherIds, IFormUpdateContext context)
    {
        if (!Equals(_otherIds, otherIds))
        {
            _otherIds = otherIds;
            context.RecordChange();
        }
    }

    private void SetIsSealed(bool? isSealed, IFormUpdateContext context)
    {
        // A change to the sealed flag records no change through RecordChange; it raises the
        // internal event within the update and queues the public event for after the update.
        if (_isSealed != isSealed)
        {
            _isSealed = isSealed;
            context.FireEvent(InternalIsSealedChanged);
            context.FireEventPostUpdate(IsSealedChanged, this);
        }
    }

    public void RemoveEntityLinkState(IFormUpdateContext context)
    {
        // Only master index entities keep an entry, and nothing happens when the root node has no
        // metadata collection.
        if (IsMasterIndexEntity)
        {
            EntityMetadataCollection?.RemoveEntityMetadata(Id!, context);
        }
    }

    public void SetEntityLinkState(EntityLinkState state, IFormUpdateContext context)
    {
        // Does nothing for other entities or when the root node has no collection; otherwise it
        // writes the state under the current Id.
        if (IsMasterIndexEntity)
        {
            EntityMetadataCollection?.SetEntityMetadata(Id!, MasterEntity!.Value, state, context);
        }
    }

    public IEntityMetadata? GetEntityMetadata()
    {
        return EntityMetadataCollection?.GetEntityMetadata(Id!);
    }

    private string NewId()
    {
        // Produces a 36-character hyphenated GUID string.
        return Guid.NewGuid().ToString();
    }
}

/// <summary>
/// Null properties are left out when serialised, and so are nulls in the nested id entries.
/// </summary>
[JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
public class CompositeFieldMetaDto
{
    public const string IdName = "id";
    public const string MasterIndexIdName = "masterIndexId";
    public const string IsSealedName = "isSealed";
    public const string OtherIdsName = "otherIds";

    /// <summary>
    /// The central index id has no property of its own; it is stored as an otherIds entry whose
    /// idType is this value.
    /// </summary>
    public const string CentralIndexIdType = "CentralIndexId";
    public const string OtherIdTypeName = "idType";
    public const string OtherIdValueName = "id";

    [JsonProperty(PropertyName = IsSealedName)]
    public bool? IsSealed { get; set; }

    [JsonProperty(PropertyName = IdName)]
    public string? Id { get; set; }

    [JsonProperty(PropertyName = MasterIndexIdName)]
    public string? MasterIndexId { get; set; }
    
    [JsonProperty(PropertyName = OtherIdsName)]
    public List<OtherIdDto>? OtherIds { get; set; }

    [JsonProperty(PropertyName = "author")]
    public string? Author { get; set; }

    [JsonProperty(PropertyName = "whenCreated")]
    public DateTimeOffset? WhenCreated { get; set; }

    [JsonProperty(PropertyName = "whenUpdated")]
    public DateTimeOffset? WhenUpdated { get; set; }

    [JsonProperty(PropertyName = "isPrimary")]
    public bool? IsPrimary { get; set; }

    [JsonProperty(PropertyName = "narrativeType")]
    public string? NarrativeType { get; set; }

    [JsonProperty(PropertyName = "narrativeSources")]
    public List<JObject>? NarrativeSources { get; set; }

    [JsonProperty(PropertyName = "signature")]
    public JObject? Signature { get; set; }

    public void AddOtherIds(Dictionary<string, string>? ids)
    {
        if (ids != null)
        {
            ids.ForEach(p => AddOtherId(p.Key, p.Value));
        }
    }

    public void AddCentralIndexId(string? centralIndexId)
    {
        AddOtherId(CentralIndexIdType, centralIndexId);
    }

    /// <summary>
    /// Pairs with a null type or id are skipped, and the list is created only on the first real
    /// entry, so with nothing added the otherIds property stays null and is omitted.
    /// </summary>
    private void AddOtherId(string? idType, string? id)
    {
        if (idType != null && id != null)
        {
            OtherIds ??= new List<OtherIdDto>();
            OtherIds.Add(new OtherIdDto
            {
                IdType = idType,
                Id = id,
            });
        }
    }

    public string? GetCentralIndexId()
    {
        // Returns the id of the first entry with the central index type, or null when there is
        // none or the list is absent.
        return OtherIds?.Find(IsCentralIndexId)?.Id;
    }

    public Dictionary<string, string>? GetOtherIdsExceptCentralIndexId()
    {
        // Entries with a null type and the central index entry are dropped. Two remaining entries
        // with the same type make ToDictionary throw, and an absent list gives an empty
        // dictionary.
        return OtherIds.ToNonNull()
            .Where(id => id.IdType != null && !IsCentralIndexId(id))
            .ToDictionary(o => o.IdType!, o => o.Id!);
    }

    private bool IsCentralIndexId(OtherIdDto otherId)
    {
        return otherId.IdType == CentralIndexIdType;
    }
    
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class OtherIdDto
    {
        [JsonProperty(PropertyName = OtherIdTypeName)]
        public string? IdType { get; set; }

        [JsonProperty(PropertyName = OtherIdValueName)]
        public string? Id { get; set; }
    }
}

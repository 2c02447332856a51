/*
 * Holds the form metadata for one entity: its id, master entity type, link state and the victim
 * receipts issued for it. It is built from a gateway EntityFormMeta DTO through the conversions in
 * FormEntityMetadataExtensions, and ToDto maps it back the same way.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class FormEntityMetadata : IEntityMetadata
{
    public FormEntityMetadata(EntityFormMeta meta) :
        this(meta.Id, meta.EntityType.ToMasterEntity(), meta.LinkState.ToLinkState(), meta.IssuedVictimReceipts)
    {
    }

    public FormEntityMetadata(string id, MasterEntity masterEntity, EntityLinkState state,
        ICollection<EntityFormMetaVictimReceipt> issuedReceipts)
    {
        Id = id;
        LinkedState = state;
        Entity = masterEntity;
        // A null receipt collection becomes an empty list, so LastReceipt and later Add calls on
        // IssuedReceipts have a collection to work on.
        IssuedReceipts = issuedReceipts ?? new List<EntityFormMetaVictimReceipt>();
    }

    public string Id { get; }

    public MasterEntity Entity { get; }

    public EntityLinkState LinkedState { get; set; }
    public ICollection<EntityFormMetaVictimReceipt> IssuedReceipts { get; }

    /// <summary>
    /// Wraps the final element of IssuedReceipts in a new LastVictimReceiptData on every read, and
    /// gives null when no receipt has been issued.
    /// </summary>
    public IVictimReceiptMetaData? LastReceipt =>
        IssuedReceipts.Count == 0 ? null : new LastVictimReceiptData(IssuedReceipts.Last());

    /// <summary>
    /// The DTO gets the same IssuedReceipts collection instance rather than a copy, so later
    /// changes to one are seen through the other.
    /// </summary>
    public EntityFormMeta ToDto()
    {
        return new EntityFormMeta
        {
            Id = Id,
            EntityType = Entity.ToEntityType(),
            LinkState = LinkedState.ToLinkState(),
            IssuedVictimReceipts = IssuedReceipts,
            AdditionalProperties = new Dictionary<string, object>()
        };
    }
}

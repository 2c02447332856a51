/*
 * Keeps the entity metadata of one form in a dictionary keyed by entity id. PopulateFromDto
 * replaces the whole dictionary from gateway DTOs, and ToDto converts it back. SetEntityMetadata,
 * RemoveEntityMetadata and VictimReceiptIssued change single entries, and each successful change
 * goes through OnUpdated on the caller's IFormUpdateContext. GetEntityMetadata reads under the
 * form's shared lock, while the mutating methods do not take it themselves.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class FormEntityMetadataCollection : IEntityMetadataCollection
{
    private readonly IFormInternal _form;

    /// <summary>
    /// Not readonly because PopulateFromDto swaps in a new dictionary instead of clearing this one.
    /// </summary>
    private Dictionary<string, FormEntityMetadata> _items = new();

    public FormEntityMetadataCollection(IFormInternal form)
    {
        _form = form;
    }

    public object Lock => _form.Lock;
    public event InternalUpdateEvent<IFormUpdateContext>? InternalUpdated;

    public void PopulateFromDto(ICollection<EntityFormMeta> collection, IFormUpdateContext context)
    {
        // ToDictionary throws if two DTOs share an Id, and a null collection yields an empty map.
        _items = collection != null
            ? collection.ToDictionary(x => x.Id, x => new FormEntityMetadata(x))
            : new Dictionary<string, FormEntityMetadata>();
        // Fires the event without RecordChange, unlike OnUpdated, so loading from DTOs is not
        // counted as a change.
        context.FireEvent(InternalUpdated);
    }

    public ICollection<EntityFormMeta> ToDto()
    {
        return _items.Values.Select(x => x.ToDto()).ToList();
    }

    public IEntityMetadata? GetEntityMetadata(string id)
    {
        lock (Lock)
        {
            _items.TryGetValue(id, out var item);
            return item;
        }
    }

    public void RemoveEntityMetadata(string id, IFormUpdateContext context)
    {
        // Notifies only when an entry was actually removed, and a null, empty or unknown id does
        // nothing.
        if (!string.IsNullOrEmpty(id) && _items.Remove(id))
        {
            OnUpdated(context);
        }
    }

    public void SetEntityMetadata(string id, MasterEntity entity, EntityLinkState state, IFormUpdateContext context)
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        // Property and NotApplicable entities are ignored without error, since ToEntityType could
        // not convert them in ToDto.
        if (!entity.IsSupportedMetaEntityType())
        {
            return;
        }

        // Replacing an existing entry keeps its issued receipts, so relinking an entity does not
        // drop its receipt history.
        ICollection<EntityFormMetaVictimReceipt> issued = new List<EntityFormMetaVictimReceipt>();
        if (_items.TryGetValue(id, out var existing))
        {
            issued = existing.IssuedReceipts;
        }

        _items[id] = new FormEntityMetadata(id, entity, state, issued);
        OnUpdated(context);
    }

    public void VictimReceiptIssued(string id, string receiptId, DateTimeOffset timestamp,
        IVictimReceiptData victimReceiptData, IFormUpdateContext context)
    {
        // For an id with no metadata entry the receipt is not stored and no change or event is
        // raised.
        if (_items.TryGetValue(id, out var item))
        {
            item.IssuedReceipts.Add(new EntityFormMetaVictimReceipt
            {
                CaseNumber = victimReceiptData.CaseNumber,
                Email = victimReceiptData.Email,
                Id = receiptId,
                PhoneNumber = victimReceiptData.Telephone,
                Timestamp = timestamp,
                UseEmail = victimReceiptData.UseEmail,
                UseWebPortal = victimReceiptData.UseWebPortal
            });
            OnUpdated(context);
        }
    }

    private void OnUpdated(IFormUpdateContext context)
    {
        context.RecordChange();
        context.FireEvent(InternalUpdated);
    }
}

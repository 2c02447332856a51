/*
 * Keeps a form's entity link records in a dictionary keyed by entity id, and maps link states and
 * entity kinds between the app's enums and the records server's enums. Records are loaded all at
 * once from server objects with PopulateFromDto and written back out with ToDto. Edits go through
 * SetEntityMetadata, RemoveEntityMetadata and VictimReceiptIssued. When one of these changes
 * something, it records the change on the passed update context and then fires InternalUpdated
 * through it. Loading fires the event without recording a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services;
using Pelravel.Responder.Core.DataModel.Services.Base;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;

public static class FormEntityMetadataExtensions
{
    /// <summary>
    /// Maps a server link state to the app's. Any value other than the three listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static EntityLinkState ToLinkState(this EntityFormMetaV3LinkState state)
    {
        return state switch
        {
            EntityFormMetaV3LinkState.Unlinked => EntityLinkState.Unlinked,
            EntityFormMetaV3LinkState.Linked => EntityLinkState.Linked,
            EntityFormMetaV3LinkState.Discarded => EntityLinkState.Dismissed,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
    public static EntityFormMetaV3LinkState ToLinkState(this EntityLinkState state)
    {
        return state switch
        {
            EntityLinkState.Unlinked => EntityFormMetaV3LinkState.Unlinked,
            EntityLinkState.Linked => EntityFormMetaV3LinkState.Linked,
            EntityLinkState.Dismissed => EntityFormMetaV3LinkState.Discarded,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
    
    /// <summary>
    /// Person, vehicle, property and organization keep their names on both sides, so the two
    /// switches round-trip. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    public static EntityFormMetaV3EntityType ToEntityType(this MasterEntity masterEntity)
    {
        return masterEntity switch
        {
            MasterEntity.Person => EntityFormMetaV3EntityType.Person,
            MasterEntity.Vehicle => EntityFormMetaV3EntityType.Vehicle,
            MasterEntity.Property => EntityFormMetaV3EntityType.Property,
            MasterEntity.Organization => EntityFormMetaV3EntityType.Organization,
            _ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null)
        };
    }
    
    public static MasterEntity ToMasterEntity(this EntityFormMetaV3EntityType entityType)
    {
        return entityType switch
        {
            EntityFormMetaV3EntityType.Person => MasterEntity.Person,
            EntityFormMetaV3EntityType.Vehicle => MasterEntity.Vehicle,
            EntityFormMetaV3EntityType.Property => MasterEntity.Property,
            EntityFormMetaV3EntityType.Organization => MasterEntity.Organization,
            _ => throw new ArgumentOutOfRangeException(nameof(entityType), entityType, null)
        };
    }

    /// <summary>
    /// Only the kinds ToEntityType maps are supported.
    /// </summary>
    public static bool IsSupportedMetaEntityType(this MasterEntity masterEntity)
    {
        return masterEntity is MasterEntity.Person or MasterEntity.Vehicle or MasterEntity.Property or MasterEntity.Organization;
    }
    
}

public class FormEntityMetadataCollection : IEntityMetadataCollection
{
    private readonly IFormInternal _form;

    public event InternalUpdateEvent<IFormUpdateContext> InternalUpdated;

    public FormEntityMetadataCollection(IFormInternal form)
    {
        this._form = form;
    }

    /// <summary>
    /// Returns the owning form's lock object, so locking the collection and locking the form use
    /// the same monitor.
    /// </summary>
    public object Lock => this._form.Lock;

    private Dictionary<string, FormEntityMetadata> _items = new Dictionary<string, FormEntityMetadata>();
    public void PopulateFromDto(ICollection<EntityFormMetaV3> collection, IFormUpdateContext context)
    {
        // Replaces every entry at once, and a null collection clears them. If two items share an
        // Id, ToDictionary throws ArgumentException before _items is reassigned, so the old
        // entries remain.
        _items = collection != null ? collection.ToDictionary(x => x.Id, x=> new FormEntityMetadata(x)) : new Dictionary<string, FormEntityMetadata>();
        // Fires InternalUpdated without calling RecordChange, unlike OnUpdated.
        context.FireEvent(InternalUpdated);
    }

    public ICollection<EntityFormMetaV3> ToDto()
    {
        return _items.Values.Select(x=>x.ToDto()).ToList();
    }

    public IEntityMetadata GetEntityMetadata(String id)
    {
        lock (Lock)
        {
            // For an id that is not present, metaData stays null and null is returned.
            _items.TryGetValue(id, out var metaData);
            return metaData;
        }
    }

    public void RemoveEntityMetadata(string id, IFormUpdateContext context)
    {
        // A null or empty id, or one not present, does nothing and fires no update.
        if (!string.IsNullOrEmpty(id) && _items.Remove(id))
        {
            OnUpdated(context);
        }
    }
    public void SetEntityMetadata(string id, MasterEntity entity, EntityLinkState state, IFormUpdateContext context)
    {
        if (!String.IsNullOrEmpty(id) && entity.IsSupportedMetaEntityType())
        {
            // Receipts already logged for this id carry over when the state or kind changes. The
            // new entry gets the old entry's IssuedReceipts, or an empty list when the id is
            // linked for the first time.
            ICollection<EntityFormMetaVictimReceiptV3> issuedReceipts = new List<EntityFormMetaVictimReceiptV3>();
            if (_items.TryGetValue(id, out var existingMetaData))
            {
                issuedReceipts = existingMetaData.IssuedReceipts;
            }
            
            // Replaces any existing entry with a new object instead of changing it in place.
            _items[id] = new FormEntityMetadata(id, entity, state, issuedReceipts);
            OnUpdated(context);
        }
    }

    public void VictimReceiptIssued(string id, string receiptId, DateTimeOffset timestamp, IVictimReceiptData victimReceiptData, IFormUpdateContext context)
    {
        // Receipts are logged only for an entity already set on this form. An unknown id is
        // ignored, and no change is recorded.
        if (_items.TryGetValue(id, out var existingMetaData))
        {
            // Adds to the existing entry's receipt collection in place. Telephone is stored as
            // PhoneNumber.
            existingMetaData.IssuedReceipts.Add(new EntityFormMetaVictimReceiptV3()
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


    /// <summary>
    /// Every edit path ends here. RecordChange runs before the event fires, so the change is
    /// recorded before InternalUpdated is raised.
    /// </summary>
    private void OnUpdated(IFormUpdateContext context)
    {
        context.RecordChange();
        context.FireEvent(InternalUpdated);
    }
}

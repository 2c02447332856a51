/*
 * Holds the metadata that links a form to an entity: its id, its entity type, its link state, and
 * the victim receipts issued to it. It converts to and from the gateway DTO. Receipt entries are
 * kept in their DTO form, and the latest one is exposed through a read-only snapshot.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Collections;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData
{
    public class FormEntityMetadata : IEntityMetadata
    {
        /// <summary>
        /// Converts the DTO's entity type and link state to their model enums, then chains to the
        /// main constructor.
        /// </summary>
        public FormEntityMetadata(EntityFormMetaV3 meta) : this(meta.Id, meta.EntityType.ToMasterEntity(), meta.LinkState.ToLinkState(), meta.IssuedVictimReceipts)
        {
        }

        public FormEntityMetadata(string? id, Core.Configuration.Models.Shared.MasterEntity masterEntity, EntityLinkState state, ICollection<EntityFormMetaVictimReceiptV3> issuedReceipts)
        {
            Id = id;
            LinkedState = state;
            Entity = masterEntity;
            // A null collection becomes an empty list. Otherwise the given collection instance is
            // kept, so later changes to it also show up in ToDto.
            IssuedReceipts = issuedReceipts ?? new List<EntityFormMetaVictimReceiptV3>();
        }

        public string? Id { get; }
        public Core.Configuration.Models.Shared.MasterEntity Entity { get; }
        public EntityLinkState LinkedState { get; set; }
        public ICollection<EntityFormMetaVictimReceiptV3> IssuedReceipts { get; }

        /// <summary>
        /// Builds a new snapshot of the last receipt on every read. Read it only when at least one
        /// receipt exists, because Last throws on an empty collection.
        /// </summary>
        public IVictimReceiptMetaData? LastReceipt => new LastVictimReceiptData(IssuedReceipts.Last());

        public EntityFormMetaV3 ToDto()
        {
            // The same receipt collection instance is passed back out, and AdditionalProperties
            // always starts empty.
            return new EntityFormMetaV3 { Id = Id, EntityType = Entity.ToEntityType(), LinkState = LinkedState.ToLinkState(), IssuedVictimReceipts = IssuedReceipts, AdditionalProperties = new Dictionary<string, object>() };
        }
    }

    /// <summary>
    /// A copy of one receipt's fields taken at construction time, with PhoneNumber exposed as
    /// Telephone. Later changes to the source DTO do not show up here.
    /// </summary>
    public class LastVictimReceiptData : IVictimReceiptMetaData
    {
        public LastVictimReceiptData(EntityFormMetaVictimReceiptV3 meta)
        {
            CaseNumber = meta.CaseNumber;
            Telephone = meta.PhoneNumber;
            Email = meta.Email;
            Id = meta.Id;
            UseEmail = meta.UseEmail;
            UseWebPortal = meta.UseWebPortal;
        }
        public string? CaseNumber { get;  }
        public string? Telephone { get;  }
        public string? Email { get;  }
        public string Id { get; }
        public bool UseEmail { get; }
        public bool UseWebPortal { get; }
    }
}

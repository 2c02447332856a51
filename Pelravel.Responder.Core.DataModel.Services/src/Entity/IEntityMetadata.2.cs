/*
 * Read-only summary of an entity: its id, master entity type, link state and optional last
 * receipt.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityMetadata
{
    string Id { get; }
    MasterEntity Entity { get; }
    EntityLinkState LinkedState { get; }
    IVictimReceiptMetaData? LastReceipt { get; }
}

/*
 * Read-only view of an entity record to be bound into a form: its id, an optional item id for
 * matching data to a field, the entity type, whether it came from RMS or a barcode scan, and the
 * JSON payload. EntityData implements it and also lets ItemId be set.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityData
{
    /// <summary>
    /// The id of the associated entity.
    /// </summary>
    public string Id { get; }
    
    /// <summary>
    /// A unique identifier that can be used by clients to match entity data with a field.
    /// </summary>
    public string? ItemId { get; }

    /// <summary>
    /// The associated object model of the data.
    /// </summary>
    public MasterEntity MasterEntity { get; }

    bool IsFromBarcode { get; }

    /// <summary>
    /// Whether the associated entity data should be treated as coming from RMS or not.
    /// Affects stage of linked record in form (also disables masked edit checks of fields).
    /// </summary>
    public bool IsRmsData { get; }

    /// <summary>
    /// The data as a json token.
    /// Formatted to fit the serialized shape appropriate to the master entity type.
    /// </summary>
    public JToken Data { get; }
}

/*
 * Carries one entity record to be bound into a form: its id, entity type, whether it came from RMS
 * or a barcode scan, and its payload as a JSON token shaped for that entity type. Every value
 * comes from the constructor. Only ItemId can change later, so a client can set the id it uses to
 * match the data to a field.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public class EntityData : IEntityData
{
    public EntityData(string id, MasterEntity masterEntity, bool isRmsData, JToken data,
        bool isFromBarcode = false, string? itemId = null)
    {
        Id = id;
        MasterEntity = masterEntity;
        IsRmsData = isRmsData;
        Data = data;
        ItemId = itemId;
        IsFromBarcode = isFromBarcode;
    }
    
    /// <summary>
    /// The id of the associated entity.
    /// </summary>
    public string Id { get; }
    
    /// <summary>
    /// A unique data identifier that can be used by clients to match entity data with a field.
    /// </summary>
    public string? ItemId { get; set; }

    /// <summary>
    /// The associated object model of the data.
    /// </summary>
    public MasterEntity MasterEntity { get; }
    
    /// <summary>
    /// Whether the associated entity data should be treated as coming from RMS or not.
    /// Affects stage of linked record in form (also disables masked edit checks of fields).
    /// </summary>
    public bool IsRmsData { get; }

    /// <summary>
    /// Comes from a constructor argument that defaults to false.
    /// </summary>
    public bool IsFromBarcode { get; }

    /// <summary>
    /// The data as a json token.
    /// Formatted to fit the serialized shape appropriate to the master entity type.
    /// </summary>
    public JToken Data { get; }
}

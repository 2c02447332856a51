/*
 * Immutable IEntityData holding an entity's id, master entity type, optional JSON payload and
 * origin flags, each set once by the constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public class EntityData : IEntityData
{
    /// <summary>
    /// isFromBarcode defaults to false, so callers that omit it get data marked as not from a
    /// barcode scan.
    /// </summary>
    public EntityData(string id, MasterEntity masterEntity, bool isRmsData, JToken? data, bool isFromBarcode = false)
    {
        Id = id;
        MasterEntity = masterEntity;
        IsRmsData = isRmsData;
        Data = data;
        IsFromBarcode = isFromBarcode;
    }

    public string Id { get; }

    public MasterEntity MasterEntity { get; }

    public bool IsRmsData { get; }

    public bool IsFromBarcode { get; }

    public JToken? Data { get; }
}

using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityData
{
    string Id { get; }
    MasterEntity MasterEntity { get; }

    /// <summary>
    ///     A value denoting whether the underlying data is from the Rms system or is out of band.
    /// </summary>
    bool IsRmsData { get; }

    /// <summary>
    ///     A value denoting whether the entity data was retrieved from a barcode scan
    /// </summary>
    bool IsFromBarcode { get; }

    JToken? Data { get; }
}

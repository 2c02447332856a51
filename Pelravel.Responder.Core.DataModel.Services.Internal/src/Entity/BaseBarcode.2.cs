/*
 * Holds the person-name and address fields shared by parsed barcodes and hands conversion work to
 * an injected converter. The JSON names are camelCase. Subclasses supply the barcode type, the
 * master entity and a typed display copy. GetEntityData and GetEntitySearchResult pass this
 * instance to the converter, while GetDisplayBarcode passes the converter to the subclass.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public abstract class BaseBarcode : IBaseBarcode
{
  private readonly IEntityBarcodeDataConverter _entityDataConverter;

  protected BaseBarcode(
    IEntityBarcodeDataConverter entityDataConverter
  )
  {
    _entityDataConverter = entityDataConverter;
  }

  /// <summary>
  /// Like FullAddress, this is marked JsonIgnore, so the composed value stays out of
  /// JObject.FromObject output and only the separate parts are serialized.
  /// </summary>
  [JsonIgnore] public string FullName => TextUtil.ConcatenateWithSeparator(" ", FirstName, MiddleName, LastName);

  [JsonProperty("firstName")] public string FirstName { get; set; }

  [JsonProperty("middleName")] public string MiddleName { get; set; }

  [JsonProperty("lastName")] public string LastName { get; set; }

  [JsonProperty("suffix")] public string Suffix { get; set; }

  [JsonIgnore] public string FullAddress => TextUtil.ConcatenateWithSeparator(", ", AddressStreet, AddressCity, AddressState, AddressZip);

  [JsonProperty("addressStreet")] public string AddressStreet { get; set; }

  [JsonProperty("addressCity")] public string AddressCity { get; set; }

  [JsonProperty("addressState")] public string AddressState { get; set; }

  [JsonProperty("addressZip")] public string AddressZip { get; set; }

  public abstract BarcodeType GetBarcodeType();

  public abstract MasterEntity? GetMasterEntity();

  /// <summary>
  /// Returns null when no converter was supplied, because of the null-conditional call.
  /// </summary>
  public IEntityData GetEntityData()
  {
    return _entityDataConverter?.GetEntityData(this);
  }

  public IEntitySearchResult GetEntitySearchResult()
  {
    return _entityDataConverter?.GetEntitySearchResult(this);
  }

  public IBaseBarcode GetDisplayBarcode()
  {
    return GetTypedDisplayBarcode(_entityDataConverter);
  }

  protected abstract IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter converter);

  /// <summary>
  /// Yields the enum name of the barcode type, not any field data.
  /// </summary>
  public override string ToString()
  {
    return GetBarcodeType().ToString();
  }
}

/*
 * Parses raw barcode text into driver license or vehicle document objects, and reports whether
 * scanning is available for a master entity. Support requires both the barcode scanning feature
 * and a spec entry for the matching barcode type. TryParseBarcode picks the parser by master
 * entity, and each parser logs its failures and returns null instead of throwing.
 */
using BarcodeParser.Documents.Identification;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class EntityBarcodeParsingService : IEntityBarcodeParsingService
{
  private readonly ILogger<EntityBarcodeParsingService> _logger;
  private readonly IEntityBarcodeDataConverter _entityBarcodeDataConverter;
  private readonly ISpecService _specService;
  private readonly IFeatureService _featureService;
  private readonly BarcodeParser.Barcode _barcode;

  public EntityBarcodeParsingService(
    ILogger<EntityBarcodeParsingService> logger,
    IEntityBarcodeDataConverter entityBarcodeDataConverter,
    ISpecService specService,
    IFeatureService featureService,
    BarcodeParser.Barcode barcode
  )
  {
    _logger = logger;
    _entityBarcodeDataConverter = entityBarcodeDataConverter;
    _specService = specService;
    _featureService = featureService;
    _barcode = barcode;
  }

  /// <summary>
  /// Person maps to DriverLicense and Vehicle to VehicleDocument. Any other or null entity, or a
  /// missing spec or barcode map, gives false.
  /// </summary>
  public bool IsBarcodeParsingSupported(MasterEntity? masterEntity)
  {
    return
      _featureService.IsBarcodeScanningEnabled()
      && (masterEntity is MasterEntity.Person
        ? _specService.AvailableSpec?.Barcodes?.ContainsKey(BarcodeType.DriverLicense) ?? false
        : masterEntity is MasterEntity.Vehicle
          ? _specService.AvailableSpec?.Barcodes?.ContainsKey(BarcodeType.VehicleDocument) ?? false
          : false);
  }

  /// <summary>
  /// Other master entities throw NotSupportedException, which is not caught here.
  /// </summary>
  public IBaseBarcode TryParseBarcode(string barcodeData, MasterEntity masterEntity)
  {
    return masterEntity switch
    {
      MasterEntity.Person => TryParseDriverLicense(barcodeData),
      MasterEntity.Vehicle => TryParseVehicleDocument(barcodeData),
      _ => throw new NotSupportedException()
    };
  }

  public IBarcodeDriversLicense TryParseDriverLicense(string barcodeData)
  {
    IBarcodeDriversLicense license = null;

    try
    {
      // Null input returns null without calling the parser.
      if (barcodeData != null)
      {
        // The parse result is cast to an identification card document. A failure in parsing, in
        // the cast or in the conversion is logged, and null is returned.
        license = ((IdentificationCardDocument)_barcode
          .TryParse(barcodeData)!)
          .ToDriversLicense(_entityBarcodeDataConverter);
      }
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error parsing license");
    }

    return license;
  }

  public IBarcodeVehicleDocument TryParseVehicleDocument(string barcodeData)
  {
    IBarcodeVehicleDocument document = null;

    try
    {
      // There is no null check on the input here; any exception is logged and null is returned.
      document = _barcode
        .TryParse(barcodeData)
        .ToVehicleDocument(_entityBarcodeDataConverter);
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error parsing vehicle document");
    }

    return document;
  }
}

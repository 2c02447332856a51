/*
 * Parses raw barcode text into typed documents; IsBarcodeParsingSupported tells whether an entity
 * type, which may be null, can be parsed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityBarcodeParsingService
{
    bool IsBarcodeParsingSupported(MasterEntity? masterEntity);
    
    IBaseBarcode TryParseBarcode(string barcodeData, MasterEntity masterEntity);
    
    IBarcodeDriversLicense TryParseDriverLicense(string barcodeData);

    IBarcodeVehicleDocument TryParseVehicleDocument(string barcodeData);
}

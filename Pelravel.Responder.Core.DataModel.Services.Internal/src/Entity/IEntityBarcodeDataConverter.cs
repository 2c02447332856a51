/*
 * Converts scanned barcode data into entity data, an entity search result, or a display form of
 * the same barcode type.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public interface IEntityBarcodeDataConverter
{
    IEntityData GetEntityData(BaseBarcode barcodeData);
    IEntitySearchResult GetEntitySearchResult(BaseBarcode barcodeData);
    T GetDisplayBarcode<T>(T barcodeData) where T : BaseBarcode;
}

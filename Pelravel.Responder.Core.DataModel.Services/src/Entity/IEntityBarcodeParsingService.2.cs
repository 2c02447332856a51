using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityBarcodeParsingService
{
    /// <summary>
    ///     Returns true if the supplied master entity type supports barcode parsing.
    /// </summary>
    /// <param name="masterEntity">The entity to check.</param>
    /// <returns>True if barcode parsing is supported, false otherwise.</returns>
    bool IsBarcodeParsingSupported(MasterEntity? masterEntity);

    /// <summary>
    ///     Creates and parses <see cref="IBaseBarcode" /> instances from scanner data.
    /// </summary>
    /// <param name="barcodeData">The raw scanner data</param>
    /// <param name="masterEntity">The type of barcode data to parse</param>
    /// <returns>The parsed barcode, or null</returns>
    IBaseBarcode? TryParseBarcode(string barcodeData, MasterEntity masterEntity);

    /// <summary>
    ///     Tries to parse driver license information from scanner data.
    /// </summary>
    /// <param name="barcodeData">The raw scanner data</param>
    /// <returns>The parsed driver license barcode, or null</returns>
    IBarcodeDriversLicense? TryParseDriverLicense(string barcodeData);

    /// <summary>
    ///     Tries to parse vehicle document information from scanner data.
    /// </summary>
    /// <param name="barcodeData">The raw scanner data</param>
    /// <returns>The parsed vehicle document barcode, or null</returns>
    IBarcodeVehicleDocument? TryParseVehicleDocument(string barcodeData);
}

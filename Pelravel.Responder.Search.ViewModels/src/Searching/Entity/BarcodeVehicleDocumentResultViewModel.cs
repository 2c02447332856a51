/*
 * Builds the search-result card for a scanned vehicle document barcode, and its content depends on
 * whether the barcode is one-dimensional. A 1D barcode shows only the plate and the VIN, with no
 * tags and no detail groups. Any other barcode adds the registration expiry, a key-details
 * summary, an expiry tag and one detail group. Every value is regenerated from DisplayBarcode on
 * each property read.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public class BarcodeVehicleDocumentResultViewModel : BaseBarcodeResultViewModel<IBarcodeVehicleDocument>
{
    private readonly ITimeProvider _timeProvider;

    public BarcodeVehicleDocumentResultViewModel(ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    protected override string DefineIcon()
    {
        return "IconVehicle";
    }

    protected override string GenerateTitle()
    {
        return GetValueOrEmpty(DisplayBarcode.LicensePlate);
    }

    protected override string GenerateSubTitle()
    {
        // The 1D subtitle shows only the VIN. Otherwise it shows the expiry date, then model year,
        // color, make and model.
        return DisplayBarcode.Is1D ? $"{Resources.Search_VIN} {GetValueOrEmpty(DisplayBarcode.VehicleIdentificationNumber)}"
               : $"{Resources.Search_Expiry} {DisplayBarcode.RegistrationExpiry.ToDateDisplayValue()} {Resources.Search_FieldSeparator} {KeyDetails}";
    }

    protected override IEnumerable<string> GenerateTags()
    {
        // 1D barcodes skip the check entirely, and a registration expiring today is not yet
        // tagged. The tag reuses the expired-license text.
        if (!DisplayBarcode.Is1D && DisplayBarcode.RegistrationExpiry < _timeProvider.GetLocalNow().ToLocalDateOnly())
        {
            yield return Resources.Search_ExpiredLicense;
        }
    }

    protected override IEnumerable<BarcodeResultDetails> GenerateDetails()
    {
        // For a 1D barcode this iterator yields nothing, so Details is empty.
        if (!DisplayBarcode.Is1D)
        {
            yield return new BarcodeResultDetails
            {
                new BarcodeResultDetail("Title", GetValueOrEmpty()),
                new BarcodeResultDetail("Issued", GetValueOrEmpty()),
                new BarcodeResultDetail("VIN", GetValueOrEmpty(DisplayBarcode.VehicleIdentificationNumber)),
                new BarcodeResultDetail("Purchase date", GetValueOrEmpty()),
                new BarcodeResultDetail("Owner", GetValueOrEmpty(DisplayBarcode.FullName)),
                new BarcodeResultDetail("Body style", GetValueOrEmpty(DisplayBarcode.Type)),
                new BarcodeResultDetail("Address", GetValueOrEmpty(DisplayBarcode.FullAddress))
            };
        }
    }

    /// <summary>
    /// Passes model year, color, make and model to TextUtil with a ", " separator, and a blank
    /// result becomes the empty-field placeholder.
    /// </summary>
    private string KeyDetails => GetValueOrEmpty(TextUtil.ConcatenateWithSeparator(", ", new[] { DisplayBarcode.ModelYear, DisplayBarcode.Color, DisplayBarcode.Make, DisplayBarcode.Model }));
}

/*
 * Shows a parsed vehicle document barcode as a search result card, reading every value from the
 * display variant of the barcode held by the base class. A one-dimensional barcode gets only a
 * plate title and a VIN subtitle. Other barcodes also get an expiry subtitle with key vehicle
 * details, an expired tag and one group of detail rows. Blank values are replaced by the
 * empty-field placeholder.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class BarcodeVehicleDocumentResultViewModel : BaseBarcodeResultViewModel<IBarcodeVehicleDocument>
{
    /// <summary>
    /// Supplies the current local date for the expiry check, so the expired tag follows the
    /// provider's clock rather than the system clock.
    /// </summary>
    private readonly ITimeProvider _timeProvider;

    public BarcodeVehicleDocumentResultViewModel(ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }
    
    protected override string DefineIcon()
        => "IconVehicle";

    protected override string GenerateTitle()
        => GetValueOrEmpty(DisplayBarcode.LicensePlate);

    protected override string GenerateSubTitle()
        => DisplayBarcode.Is1D
            ? Resources.Search_VIN + " " + GetValueOrEmpty(DisplayBarcode.VehicleIdentificationNumber)
            : $"{Resources.Search_Expiry} {DateParsing.ToDateDisplayValue(DisplayBarcode.RegistrationExpiry)} {Resources.Search_FieldSeparator} {KeyDetails}";

    protected override IEnumerable<string> GenerateTags()
    {
        if (!DisplayBarcode.Is1D)
        {
            // The comparison is strict: a registration that expires today is not tagged, but one
            // that expired yesterday is. A missing expiry is never tagged.
            if (DisplayBarcode.RegistrationExpiry is { } exp && exp < _timeProvider.GetLocalNow().ToLocalDateOnly())
            {
                yield return Resources.Search_ExpiredLicense;
            }
        }
    }

    protected override IEnumerable<BarcodeResultDetails> GenerateDetails()
    {
        if (!DisplayBarcode.Is1D)
        {
            // The collection initializer adds each row to one untitled group in the order shown.
            // Rows built with GetValueOrEmpty() and no argument always show the empty-field
            // placeholder.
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
    /// Joins model year, colour, make and model with ", ". If the joined result is blank, the
    /// empty-field placeholder is shown instead.
    /// </summary>
    private string KeyDetails => GetValueOrEmpty(
        TextUtil.ConcatenateWithSeparator(", ", DisplayBarcode.ModelYear, DisplayBarcode.Color,
            DisplayBarcode.Make, DisplayBarcode.Model));
}

/*
 * Builds the search-result card for a scanned driver's license barcode. The title is the full name
 * and the subtitle joins the birth date and address. Tags flag an expired license or a holder
 * under the age limit, and the details come in two groups, license data and physical details. The
 * base class calls these overrides each time its Icon, Title, SubTitle, Tags or Details properties
 * are read, and all of them read DisplayBarcode, so Initialize must have run first. Both date
 * checks take today's local date from the injected time provider.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public class BarcodeDriversLicenseResultViewModel : BaseBarcodeResultViewModel<IBarcodeDriversLicense>
{
    /// <summary>
    /// Only ages strictly below this get a tag, so a holder who is exactly 21 gets none.
    /// </summary>
    private const int TagAgeLimit = 21;
    private readonly ITimeProvider _timeProvider;
        
    public BarcodeDriversLicenseResultViewModel(ITimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    protected override string DefineIcon()
    {
        return "IconContactsPeople";
    }

    protected override string GenerateTitle()
    {
        return GetValueOrEmpty(DisplayBarcode.FullName);
    }

    protected override string GenerateSubTitle()
    {
        return $"{Resources.Search_DOB} {DisplayBarcode.BirthDate.ToDateDisplayValue()} {Resources.Search_FieldSeparator} {GetValueOrEmpty(DisplayBarcode.FullAddress)}";
    }

    protected override IEnumerable<string> GenerateTags()
    {
        // The comparison is strict, so a license whose expiry date is today is not yet tagged as
        // expired.
        if (DisplayBarcode.ExpiryDate < _timeProvider.GetLocalNow().ToLocalDateOnly())
        {
            yield return Resources.Search_ExpiredLicense;
        }

        // Age is only computed when a birth date is present.
        if (DisplayBarcode.BirthDate != null)
        {
            var age = Age.AgeInYearsOnDate(DisplayBarcode.BirthDate.Value,
                                           _timeProvider.GetLocalNow().ToLocalDateOnly());

            // A null result from the age calculation also suppresses the tag. For example, 19
            // years yields the age text formatted with 19, and 21 or more yields nothing.
            if (age != null && age.Value.Years < TagAgeLimit)
            {
                yield return string.Format(Resources.Search_AgeYearsOld, age.Value.Years);
            }
        }
    }

    protected override IEnumerable<BarcodeResultDetails> GenerateDetails()
    {
        // Rows built with no argument, such as Class, DD and Rest, always show the empty-field
        // placeholder.
        yield return new BarcodeResultDetails
        {
            new BarcodeResultDetail("License", GetValueOrEmpty(DisplayBarcode.LicenseNumber)),
            new BarcodeResultDetail("Expiration", GetValueOrEmpty(DisplayBarcode.ExpiryDate.ToDateDisplayValue())),
            new BarcodeResultDetail("Class", GetValueOrEmpty()),
            new BarcodeResultDetail("State", GetValueOrEmpty(DisplayBarcode.IssuingState)),
            new BarcodeResultDetail("DD", GetValueOrEmpty()),
            new BarcodeResultDetail("Rest", GetValueOrEmpty())
        };

        yield return new BarcodeResultDetails("Physical details")
        {
            new BarcodeResultDetail("Race", GetValueOrEmpty()),
            new BarcodeResultDetail("Sex", GetValueOrEmpty(DisplayBarcode.Gender)),
            new BarcodeResultDetail("Eyes", GetValueOrEmpty(DisplayBarcode.EyeColor)),
            new BarcodeResultDetail("Hair", GetValueOrEmpty(DisplayBarcode.HairColor)),
            new BarcodeResultDetail("Height", GetValueOrEmpty(CreateHeightValue(DisplayBarcode.HeightInInches))),
            new BarcodeResultDetail("Weight", GetValueOrEmpty(CreateWeightValue(DisplayBarcode.WeightInPounds))),
        };
    }

    private static string CreateHeightValue(string heightInInches)
    {
        // A value that is null, empty or not parseable as a double (using the current culture)
        // yields null, which GetValueOrEmpty then shows as the placeholder.
        if (!string.IsNullOrEmpty(heightInInches) && double.TryParse(heightInInches, out double inches))
        {
            var (feet, remainingInches) = new Height(inches, Height.Unit.Inch).SeparateFeetAndInches();

            // Formats the split as feet followed by one apostrophe, then the remaining inches
            // followed by two apostrophes.
            return $"{feet}'{remainingInches}''";
        }

        return null;
    }

    private static string CreateWeightValue(string weightInPounds)
    {
        // Only whole numbers parse, so a value such as "180.5" gives null and the placeholder
        // instead of a weight.
        if (!string.IsNullOrEmpty(weightInPounds) && int.TryParse(weightInPounds, out int weight))
        {
            return $"{weight} {Resources.Search_Pounds}";
        }

        return null;
    }
}

/*
 * Builds the display for a scanned driver's licence: an icon, a title from the full name, a
 * subtitle with date of birth and address, tags, and two groups of details. Today's date comes
 * from the injected ITimeProvider as a local date, so both the expiry tag and the age tag depend
 * on that clock. The height and weight helpers turn the raw numeric text into display strings and
 * return null when it can't be parsed.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity
{
    public class BarcodeDriversLicenseResultViewModel : BaseBarcodeResultViewModel<IBarcodeDriversLicense>
    {
        /// <summary>
        /// Only ages strictly below this limit are tagged, so a holder who is exactly 21 gets no
        /// tag.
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
            // An expiry date strictly before today's local date is tagged, so a licence that
            // expires today is not.
            if (DisplayBarcode.ExpiryDate < _timeProvider.GetLocalNow().ToLocalDateOnly())
            {
                yield return Resources.Search_ExpiredLicense;
            }

            if (DisplayBarcode.BirthDate is not null)
            {
                // The age is computed on today's local date, so a holder whose 21st birthday is
                // tomorrow is still 20 and gets a tag. A null age adds no tag.
                var age = Age.AgeInYearsOnDate(DisplayBarcode.BirthDate.Value, _timeProvider.GetLocalNow().ToLocalDateOnly());

                if (age is not null && age.Value.Years < TagAgeLimit)
                {
                    yield return string.Format(Resources.Search_AgeYearsOld, age.Value.Years);
                }
            }
        }

        protected override IEnumerable<BarcodeResultDetails> GenerateDetails()
        {
            var barcode = DisplayBarcode;

            var collectedDetails = new BarcodeResultDetails();
            // The first group has no title and holds the licence identity and validity fields.
            // Each detail is built with the same trailing value of 1.
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_License, ConcatValuesOrEmpty(" ", barcode.IssuingState, barcode.LicenseNumber), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_ExpirationDate, GetValueOrEmpty(barcode.ExpiryDate.ToDateDisplayValue()), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_Classification, GetValueOrEmpty(barcode.Classification), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_IssuedDate, GetValueOrEmpty(barcode.IssueDate.ToDateDisplayValue()), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_DocumentDiscriminator, GetValueOrEmpty(barcode.DocumentDiscriminator), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_Restrictions, GetValueOrEmpty(barcode.Restrictions), 1));
            collectedDetails.Add(new BarcodeResultDetail(Resources.Barcode_Endorsements, GetValueOrEmpty(barcode.Endorsements), 1));

            yield return collectedDetails;

            yield return new BarcodeResultDetails(Resources.Barcode_PhysicalDetails)
            {
                new BarcodeResultDetail(Resources.Barcode_RaceEthnicity, GetValueOrEmpty(barcode.Race), 1),
                new BarcodeResultDetail(Resources.Barcode_Sex, GetValueOrEmpty(barcode.Gender), 1),
                new BarcodeResultDetail(Resources.Barcode_Eyes, GetValueOrEmpty(barcode.EyeColor), 1),
                new BarcodeResultDetail(Resources.Barcode_Hair, GetValueOrEmpty(barcode.HairColor), 1),
                new BarcodeResultDetail(Resources.Barcode_Height, GetValueOrEmpty(CreateHeightValue(barcode.HeightInInches)), 1),
                new BarcodeResultDetail(Resources.Barcode_Weight, GetValueOrEmpty(CreateWeightValue(barcode.WeightInPounds) ?? barcode.WeightRange), 1),
            };
        }

        /// <summary>
        /// Empty or non-numeric text gives null. Otherwise the inches are split into feet and
        /// inches and written with escaped single quotes, so a split of 5 feet 10 inches shows as
        /// 5'10''.
        /// </summary>
        private static string? CreateHeightValue(string? heightInInches)
        {
            if (string.IsNullOrEmpty(heightInInches) || !double.TryParse(heightInInches, out var heightInInchesDouble))
            {
                return null;
            }

            var height = new Height(heightInInchesDouble, Height.Unit.Inches);
            var (feet, inches) = height.SeparateFeetAndInches();

            return $"{feet}'{inches}\'\'";
        }

        private static string? CreateWeightValue(string? weightInPounds)
        {
            // Only whole numbers parse, so "180" becomes 180 followed by the localized pounds
            // suffix, while "180.5" or an empty value gives null.
            return !string.IsNullOrEmpty(weightInPounds) && int.TryParse(weightInPounds, out var weightInPoundsInt)
                ? $"{weightInPoundsInt}{Resources.Search_Pounds}"
                : null;
        }
    }
}

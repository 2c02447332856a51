/*
 * Builds an age range from text or from an Age. Text is split on a separator, and each side is
 * parsed as an AgeParsedValue. A single value fills both ends. Success is reported through the
 * range's IsRepresentable.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
    public class AgeRangeValue : BaseRangeValue<AgeParsedValue>
    {
        public AgeRangeValue(AgeParsedValue min, AgeParsedValue max, bool isRangeVariant)
            : base(min, max, isRangeVariant)
        {
        }

        private AgeRangeValue(AgeParsedValue min, AgeParsedValue max, bool isRangeVariant, bool isRange)
            : base(min, max, isRangeVariant, isRange)
        {
        }

        /// <summary>
        /// The results of the inner TryParse calls are ignored. A side that fails keeps whatever
        /// TryParse stored, either Invalid or an unrepresentable value, and the returned flag
        /// decides overall success.
        /// </summary>
        public static bool TryParseValid(string? value, bool isRangeVariant, out AgeRangeValue ageValue)
        {
            var separated = SeparatedValue.Separate(value);
            AgeParsedValue.TryParse(separated.Min, out var min);
            if (separated.ContainsSeparator)
            {
                AgeParsedValue.TryParse(separated.Max, out var max);
                ageValue = new AgeRangeValue(min, max, isRangeVariant, true);
            }
            else
            {
                ageValue = new AgeRangeValue(min, min, isRangeVariant, false);
            }
            return ageValue.IsRepresentable;
        }

        /// <summary>
        /// An Age always becomes a single value, used as both ends with isRange false.
        /// </summary>
        public static bool FromAge(Age age, bool isRangeVariant, out AgeRangeValue ageValue)
        {
            var minValue = CalculateMinFromAge(age);
            ageValue = new AgeRangeValue(minValue, minValue, isRangeVariant, false);
            return ageValue.IsRepresentable;
        }

        /// <summary>
        /// When Years is 0, the type is chosen from Days: 0 gives Neonatal, 3 gives NewBorn, and 7
        /// or more gives Baby. That type's description text is then parsed as a symbol. Any nonzero
        /// Years, such as 2, becomes the plain number 2.
        /// </summary>
        private static AgeParsedValue CalculateMinFromAge(Age age)
        {
            if (age.Years == 0)
            {
                var ageType = age.Days switch
                              {
                                < 7 when age.Days == 0  => AgeType.Neonatal,
                                < 7                     => AgeType.NewBorn,
                                _                       => AgeType.Baby
                              };
                return new AgeParsedValue(BarcodeParser.Util.AttributeUtil.GetDescription(ageType));
            }

            return new AgeParsedValue(age.Years);
        }
    }
}

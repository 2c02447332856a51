/*
 * Maps a PIN validation rule to an output object supplied for that rule through the converter's
 * settable properties. Convert selects the property that matches the ValidationType value. Input
 * that is not a ValidationType is passed through unchanged, and the converter only works from
 * value to target.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ValidationType = Pelravel.Responder.Core.Login.PinProvisioning.ValidationType;

namespace Pelravel.Responder.Core.Login.Views.Converters
{
   public class PinValidationTypeConverter : IValueConverter
   {
      /// <summary>
      /// Each property holds the output for one rule; a property left unset makes Convert return
      /// null for that rule.
      /// </summary>
      public object EmptyFields { get; set; }
      public object MatchingPins { get; set; }
      public object MinimumLength { get; set; }
      public object OnlyDigits { get; set; }
      public object RepeatingDigits { get; set; }
      public object SequenceDigits { get; set; }

      public object MatchesUsername { get; set; }
      public object MatchesPreviousPin { get; set; }
      /// <summary>
      /// Returned for any ValidationType value the switch does not list, including values outside
      /// the defined members.
      /// </summary>
      public object Unknown { get; set; }


      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (value is ValidationType validationType)
         {
            return validationType switch
            {
               ValidationType.EmptyFields => EmptyFields,
               ValidationType.MatchingPins => MatchingPins,
               ValidationType.MinimumLength => MinimumLength,
               ValidationType.OnlyDigits => OnlyDigits,
               ValidationType.RepeatingDigits => RepeatingDigits,
               ValidationType.SequenceDigits => SequenceDigits,
               ValidationType.MatchesUsername => MatchesUsername,
               ValidationType.MatchesPreviousPin => MatchesPreviousPin,
               _ => Unknown,
            };
         }
         // Null or non-ValidationType input comes back as is rather than being mapped to Unknown.
         return value;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }
   }
}

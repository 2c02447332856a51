/*
 * Holds the shared marks and constants for parsing and printing measurements, plus a lookup from
 * age-type descriptions to AgeType values.
 */
using BarcodeParser.Util;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public static class ValueSymbols
   {
      private static Dictionary<string, AgeType>? s_ageSymbols;

      public static Dictionary<string, AgeType> AgeSymbols
      {
         // The dictionary is built on first access and cached, and Numeric is left out.
         // ToDictionary throws if two values share a description.
         get => s_ageSymbols ??= Enum.GetValues<AgeType>()
             .Where(x => x != AgeType.Numeric)
             .ToDictionary(x => x.GetDescription());
      }


      public const char Separator = '-';
      public const char FeetSymbol = '\'';
      public const char InchesSymbol = '\"';
      public const double InchesPerFoot = 12;
      /// <summary>
      /// Shorthand parsing uses this as the divisor that splits feet from inches, for example 510 /
      /// 100 = 5 ft.
      /// </summary>
      public const long FeetAndInchesShorthandThreshold = 100;


      public static bool ContainsAnySymbol(string value, params char[] symbols)
      {
         return symbols.Any(value.Contains);
      }
   }
}

/*
 * Rewrites a Java DateTimeFormatter pattern as a .NET custom date and time format string. The
 * input is split into runs of identical characters, for example "HH:mm:ss.SSSZ" becomes HH, :, mm,
 * :, ss, ., SSS, Z. A lazy iterator then maps each run in order while tracking whether it is
 * inside quoted literal text. Runs whose letters have the same meaning on both platforms pass
 * through unchanged, and only the letters in the constants below are rewritten. That example
 * yields "HH:mm:ss.fffZ".
 */
using System.Text.RegularExpressions;

namespace Pelravel.Responder.Infrastructure.Util.Parsing;

/// <summary>
/// Converts Java DateTimeFormatter patterns to .NET date and time patterns.
/// </summary>
public class JavaDateTimeFormatterConverter
{
  // patterns...
  private const char JavaEscapeChar = '\'';  // Escaping text with '
  /// <summary>
  /// Only these characters are rewritten. Every other run, such as y, M, d, H, m or s, is copied
  /// unchanged.
  /// </summary>
  private const char JavaEraChar = 'G';  // Era designator
  private const char JavaAmPm = 'a';  // AmPm
  private const char JavaDayOfWeekText = 'E';  // Day in week
  private const char JavaDayOfWeekLocalized1 = 'e';  // Local day of week
  private const char JavaDayOfWeekLocalized2 = 'c';  // Local day of week
  private const char JavaNanoSecond = 'S';  // Fractional second
  private const char JavaNanoSecond2 = 'n';  // Nano-of-second
  private const char JavaHourOfDay = 'k';  // Clock hour of day
  private const char JavaHourOfAmPm = 'K';  // Hour of AM/PM
  private const char JavaYear = 'u';  // Year
  /// <summary>
  /// Both u and Y are handled by HandleYear and become the same number of y characters.
  /// </summary>
  private const char JavaYear2 = 'Y';  // Year of Era -> The Y pattern will yield the year with no padding, in era 0. For the ISO8601 calendar, this has the same value as u.

  /// <summary>
  /// Converts a Java DateTime Formatter pattern to a string usable by the .NET library
  /// </summary>
  /// <remarks>
  /// PATTERNS         USAGE                DOT NET
  ///
  /// G  .... Era designator          Era designator              PATTERN: G
  /// VALUE: AD
  ///
  ///            y... Year                     Year                        PATTERN: y = 1996;  yy = 96;  yyy = 1996; yyyy = 1996
  /// VALUE: 1996
  ///
  /// Y  .... Week year                 Year                        PATTERN: same as ‘y’ PATTERN
  /// VALUE: 1998
  ///
  /// M  .... Month in year             Month                       PATTERN: M = 7; MM = 07; MMM = Jul; MMMM = July
  /// VALUE: 01 or January or JAN
  ///
  /// w/W  .. Week in year              NONE                        PATTERN: w = 24; ww = 24
  /// VALUE: 33
  ///
  /// D . Day in year                                               PATTERN: D = 181; DD = 181; DDD = 181.
  /// VALUE: 189
  ///
  /// d... Day in month                 Day digit                   PATTERN: d = 5;  dd = 05
  /// VALUE: 10
  ///
  /// F   Day of week in month         NONE                        PATTERN: F = 1; FF = 01
  /// VALUE: 2
  ///
  /// g   Modified Julian day          NONE                        PATTERN: g = 2451544;  ggg = 2451544
  /// VALUE: 2452330 ?????????
  ///
  /// E . Day name in week             Day of the week             PATTERN: E... (Short - Thu) & (Long - Thursday) & (narrow - T)
  /// VALUE: 01 or Tue or Tuesday
  ///
  /// e/c. Local day in week            Day digit or Day of week    PATTERN: e = 1 or 2 ... the first day of week depends on the culture...
  /// VALUE: 7  or 2 or Tue or Tuesday
  ///
  ///
  /// a  . AmPn marker                  AM or PM                    PATTERN: a = tt
  /// VALUE: PM
  ///
  /// H  . Hour in day                  Hour in 24h (Two digit)     PATTERN: H = 0 ... HH = 00 ... HHH = 00
  /// VALUE: 0 or 22
  ///
  /// k  . Hour in day		          Hour in 24h (One or Two Digit) PATTERN: H = 0 ... HH = 00 ... HHH = 00
  /// VALUE: 0 or 22
  ///
  /// K  . Hour in AM/PM (0-11)		  Hour in AM/PM (Two Digit)   PATTERN: hh
  /// VALUE: 0 or 11
  ///
  /// h  . Hour in AM/PM (1-12)		  Hour in AM/PM (Two Digit)   PATTERN: hh
  /// VALUE: 1 or 12
  ///
  /// m  . Minute in hour               Minute (Two digit)          PATTERN: mm
  /// VALUE: 30 or 59
  ///
  /// s  . Second in minute             Second (2 digit)            PATTERN: ss
  /// VALUE: 55
  ///
  /// S  . Fractional second            Fractional second (7 digits)PATTERN: fffffff
  /// VALUE: 978
  ///
  /// n  Nano-of-second                 Fractional second           PATTERN: fffffff
  /// VALUE: 978654123
  ///
  /// A  Milliseconds since midnight   NONE
  /// VALUE: 69540000
  ///
  /// z  Time zone                      NONE
  /// GENERAL TIME ZONES: Time zones are interpreted as text if they have names. For time zones representing a GMT offset value, the following syntax is used:
  ///
  /// GMTOffsetTimeZone:
  ///         GMT Sign Hours : Minutes
  /// Sign: one of
  ///         +  -
  /// Hours:
  ///         Digit
  ///         Digit Digit
  /// Digit: one of
  ///         0 1 2 3 4 5 6 7 8 9
  /// Minutes:
  ///         Digit Digit
  /// RFC 822 TIME ZONES: For formatting, RFC 822 4-digit time zone format is used:
  ///
  /// RFC822TimeZone:
  ///         Sign TwoDigitHours Minutes
  /// TwoDigitHours:
  ///         Digit Digit
  /// </remarks>
  /// <param name="javaFormat">Specify the java format.</param>
  /// <returns>The equivalent .NET format.</returns>
  /// <example>
  /// JavaDateTimeFormatterConverter.ToDotNetPattern("HH:mm:ss.SSSZ")
  /// "VAT reg No" yyyy MMM ==> "VAT reg No" yyyy MMM;
  /// </example>
  public static String ToDotNetPattern(String javaFormat)
  {
    // cleaup the tokens and map them to .net style tokens
    var tokens = ToDotnetTokens(
          from x in Regex.Matches(javaFormat, @"(.)\1{0,}")  // group runs of the same character, e.g. yyyy
          select x.ToString()
          );

    // Join consumes the iterator in input order, which the escape-mode tracking depends on. Empty
    // input produces no matches and gives an empty string.
    return String.Join("", tokens);
  }

  // We cannot handle Q and q
  // Tokenizes the string to escape characters inside the '' (Datetimeformoatter)
  // Then maps the java token to a .NET token
  private static IEnumerable<string> ToDotnetTokens(IEnumerable<String> javaTokens)
  {
    // The escape state lives only for one enumeration, so separate calls never share it.
    bool inEscapeMode = false;
    foreach (var javaToken in javaTokens)
    {
      // Inside quotes, every character of a run is emitted with a backslash so .NET treats it as a
      // literal. For example, 'at' gives the runs ', a, t, ' and the output \a\t.
      if (inEscapeMode)
      {
        if (javaToken[0] == JavaEscapeChar)
        {
          yield return HandleEscape(javaToken, ref inEscapeMode);
        }
        else
        {
          foreach(var c in javaToken)
            yield return @$"\{c}";
        }
        continue;
      }

      // A run is never empty because the regex always matches at least one character, so indexing
      // [0] is always valid.
      switch (javaToken[0])
      {
        case JavaEscapeChar:
          {
            yield return HandleEscape(javaToken, ref inEscapeMode);
            break;
          }
        case JavaDayOfWeekText:
          {
            yield return HandleDayOfWeekText(javaToken);
            break;
          }
        case JavaDayOfWeekLocalized1:
          {
            yield return HandleDayOfWeekLocalized(javaToken);
            break;
          }
        case JavaDayOfWeekLocalized2:
          {
            yield return HandleDayOfWeekLocalized(javaToken);
            break;
          }
        case JavaEraChar:
          {
            yield return HandleEra(javaToken);
            break;
          }
        case JavaAmPm:
          {
            yield return HandleAmPm();
            break;
          }
        case JavaNanoSecond:
          {
            yield return HandleNanoSecond(javaToken);
            break;
          }
        case JavaNanoSecond2:
          {
            yield return HandleNanoSecond(javaToken);
            break;
          }
        case JavaYear:
          {
            yield return HandleYear(javaToken);
            break;
          }
        case JavaYear2:
          {
            yield return HandleYear(javaToken);
            break;
          }
        case JavaHourOfDay:
          {
            yield return new string('H', javaToken.Length);
            break;
          }
        case JavaHourOfAmPm:
          {
            yield return new string('h', javaToken.Length);
            break;
          }
        default:
          {
            yield return javaToken;
            break;
          }
      }
    }
  }

  private static string HandleYear(string javaToken)
  {
    // The length is kept, so "uuuu" becomes "yyyy" and "Y" becomes "y".
    return new string('y', javaToken.Length);
  }

  private static string HandleNanoSecond(string javaToken)
  {
    int tokenLength = javaToken.Length;
    // The output is capped at seven f characters, so "SSS" becomes "fff" and "nnnnnnnnn" becomes
    // "fffffff".
    if(tokenLength > 7)
    {
      tokenLength = 7;
    }

    return new string('f', tokenLength);
  }

  private static string HandleAmPm()
  {
    // A run of any length of the AM/PM letter maps to "tt".
    return "tt";
  }

  private static string HandleEra(string javaToken)
  {
    // Every run length of the era letter maps to "g", because all three forms passed in are the
    // same.
    return HandleText(javaToken, "g", "g", "g");
  }

  private static string HandleDayOfWeekLocalized(string javaToken)
  {
    // Runs of three or more are treated as day-name text, a run of two becomes "dd" and a single
    // letter becomes "d".
    if(javaToken.Length >= 3)
    {
      return HandleDayOfWeekText(javaToken);
    }

    if(javaToken.Length == 2)
    {
      return "dd";
    }

    return "d";
  }

  private static string HandleDayOfWeekText(string javaToken)
  {
    return HandleText(javaToken, "ddd", "dddd", "ddd");
  }

  private static string HandleText(string javaToken, string shortForm, string longForm, string narrowForm)
  {
    // A length of 5 selects the narrow form and 4 selects the long form. Any other length gives
    // the short form, so EEEE becomes "dddd" while E, EEE and EEEEEE all become "ddd".
    if(javaToken.Length == 5)
    {
      return narrowForm;
    }
    if(javaToken.Length == 4)
    {
      return longForm;
    }
    return shortForm;
  }

    private static string HandleEscape(String javaToken, ref bool inEscapeMode)
    {
      // A single quote toggles escape mode and emits nothing. A run of two or more quotes emits
      // one escaped quote and leaves the mode unchanged, so '' writes a literal quote both inside
      // and outside quoted text.
      if(javaToken.Length == 1)
      {
        inEscapeMode = !inEscapeMode;
        return string.Empty;
      }

      return @"\'";
    }
}

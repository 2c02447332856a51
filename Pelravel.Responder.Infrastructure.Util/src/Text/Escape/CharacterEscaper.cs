using System.Text;

namespace Pelravel.Responder.Infrastructure.Util.Text.Escape;

/// <summary>
/// Provides an escape encoder/decoder for xml compliant strings. Takes the xml spec rather than a set
/// quantity of xml characters to encode.
/// </summary>
/// <remarks>
/// https://www.w3.org/TR/xml/#sec-references
/// See also, the XmlConvert.Decode and XmlConvert.Encode operations. Too bad the implementation isn't public.
/// NOTE: This is specifically designed to an xml output. There are non-standard xml characters that are allowed in
/// our xml dialect that would RequireEscaping but are unlikely to be escaped.
/// </remarks>
public class CharacterEscaper
{
    private const int HexLength = 4;

    private readonly char _escapeChar;
    private readonly IStringEscapeConfig _config;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="config">Defines the string escape set of characters</param>
    public CharacterEscaper(IStringEscapeConfig config)
    {
        _config = config;
        _escapeChar = config.EscapeChar;
    }

    /// <summary>
    /// Determines if the character requires an escape according to the configuration.
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    private bool RequiresEscape(char c)
    {
        return _config.RequiresEscape(c);
    }

    /// <summary>
    /// Encode non-standard characters in a string. This is to be compliant with
    /// https://www.w3.org/TR/xml/#sec-references
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public string Encode(string input)
    {
        for (var i = 0; i < input.Length; i ++)
        {
            if (RequiresEscape(input[i]))
            {
                return Encode(input, i);
            }
        }

        return input;
    }

    private string Encode(string input, int firstIllegalIndex)
    {
        var retVal = new StringBuilder();
        // copy the first part of the string that doesn't require a character escape
        retVal.Append(input, 0, firstIllegalIndex);

        for (var i = firstIllegalIndex; i < input.Length; i ++)
        {
            var c = input[i];
            // combine string items and escaped characters.
            if (RequiresEscape(c))
            {
                // use a character escape
                retVal.Append(_escapeChar);
                int intVal = c;
                retVal.Append(intVal.ToString($"x{HexLength}"));
            }
            else
            {
                // not requiring an escape - pass through the original character.
                retVal.Append(c);
            }
        }

        return retVal.ToString();
    }

    public string Decode(string input)
    {
        for (var i = 0; i < input.Length; i ++)
        {
            if (input[i] == _escapeChar)
            {
                return Decode(input, i);
            }
        }

        return input;
    }

    private string Decode(string input, int firstEscape)
    {
        var retVal = new StringBuilder();
        retVal.Append(input, 0, firstEscape);
        for (var i = firstEscape; i < input.Length; i ++)
        {
            var c = input[i];
            if (c == _escapeChar)
            {
                var encodedString = input.Substring(i + 1, HexLength);
                i = i + HexLength;
                var decodedChar = (char)int.Parse(encodedString, System.Globalization.NumberStyles.HexNumber);
                retVal.Append(decodedChar);
            }
            else
            {
                retVal.Append(c);
            }
        }

        return retVal.ToString();
    }
}

/*
 * Part of the BarcodeParser stand-in: the data elements of one AAMVA subfile, each a three-letter
 * element ID and its value on its own line, read into text, dates, a name, an address, a weight
 * and a height. Dates are MMDDCCYY, or CCYYMMDD where the country (DCG) is Canada.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using BarcodeParser.Models;
using BarcodeParser.Models.Enums;
using BarcodeParser.Util;

namespace BarcodeParser;

internal sealed partial class DataElements
{
    private const double PoundsPerKilogram = 2.20462262;
    private const double CentimetersPerInch = 2.54;

    private readonly Dictionary<string, string> _values = new(StringComparer.Ordinal);
    private readonly string[] _dateFormats;

    public DataElements(IEnumerable<string> lines)
    {
        foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 3))
            _values.TryAdd(line[..3], line[3..].Trim());

        _dateFormats = Text("DCG") == "CAN" ? ["yyyyMMdd", "MMddyyyy"] : ["MMddyyyy", "yyyyMMdd"];
    }

    public string? Text(string id) => _values.TryGetValue(id, out var value) && value.Length > 0 ? value : null;

    public DateTime? Date(string id) =>
        DateTime.TryParseExact(Text(id), _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date
            : null;

    public BaseName? Name() =>
        Text("DCS") is null && Text("DAC") is null
            ? null
            : new BaseName { Last = Text("DCS"), First = Text("DAC"), Middle = Text("DAD"), Suffix = Text("DCU") };

    public BaseAddress? Address() =>
        Text("DAG") is null && Text("DAI") is null && Text("DAK") is null
            ? null
            : new BaseAddress { StreetLine1 = Text("DAG"), City = Text("DAI"), JurisdictionCode = Text("DAJ"), PostalCode = PostalCode() };

    public Weight? Weight()
    {
        var range = AttributeUtil.FromCodedValue<WeightRange>(Text("DCE"));
        var kilograms = Number("DAX") ?? Number("DAW") / PoundsPerKilogram;

        return kilograms is null && range is null ? null : new Weight { Kilograms = kilograms, WeightRange = range };
    }

    public Height? Height()
    {
        var match = HeightPattern().Match(Text("DAU") ?? string.Empty);
        if (!match.Success)
            return null;

        var value = double.Parse(match.Groups["value"].Value, CultureInfo.InvariantCulture);
        return new Height { Centimeters = match.Groups["unit"].Value.Equals("CM", StringComparison.OrdinalIgnoreCase) ? value : value * CentimetersPerInch };
    }

    private double? Number(string id) =>
        double.TryParse(Text(id), NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : null;

    // A US postal code is ZIP+4 in nine digits, the +4 zero when unknown.
    private string? PostalCode() =>
        Text("DAK") is { Length: 9 } zip && zip.All(char.IsAsciiDigit)
            ? zip.EndsWith("0000", StringComparison.Ordinal) ? zip[..5] : $"{zip[..5]}-{zip[5..]}"
            : Text("DAK");

    [GeneratedRegex(@"^(?<value>\d+(\.\d+)?)\s*(?<unit>CM|IN)?$", RegexOptions.IgnoreCase)]
    private static partial Regex HeightPattern();
}

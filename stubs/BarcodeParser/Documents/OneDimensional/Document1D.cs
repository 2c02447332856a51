/*
 * Stand-in for BarcodeParser.Documents.OneDimensional.Document1D: a one-dimensional barcode on a
 * vehicle document. No public standard lays out such a barcode's text, so the plainest form its
 * fields imply is read: one line of one or two words, a 17-character VIN (letters and digits but
 * I, O and Q; a leading I, the import mark of some VIN labels, is dropped) and a licence plate of
 * up to eight letters and digits, in either order.
 */
using System.Text.RegularExpressions;
using BarcodeParser.Documents.Base;

namespace BarcodeParser.Documents.OneDimensional;

public partial class Document1D : BaseDocument
{
    private Document1D(string? vin, string? licensePlate)
    {
        Vin = vin;
        LicensePlate = licensePlate;
    }

    public string? Vin { get; }
    public string? LicensePlate { get; }

    internal static Document1D? TryRead(string data)
    {
        var words = data.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string? vin = null, licensePlate = null;

        if (words.Length > 2)
            return null;

        foreach (var word in words)
        {
            if (vin is null && VinPattern().IsMatch(word))
                vin = word[^17..];
            else if (licensePlate is null && LicensePlatePattern().IsMatch(word))
                licensePlate = word;
            else
                return null;
        }

        return new Document1D(vin, licensePlate);
    }

    [GeneratedRegex("^I?[A-HJ-NPR-Z0-9]{17}$")]
    private static partial Regex VinPattern();

    [GeneratedRegex("^[A-Z0-9]{1,8}$")]
    private static partial Regex LicensePlatePattern();
}

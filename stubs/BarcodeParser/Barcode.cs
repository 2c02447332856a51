/*
 * Stand-in for BarcodeParser.Barcode: reads the text of a scanned barcode into a document, or
 * gives null for text it cannot read. An AAMVA file (DL/ID card design standard) starts with the
 * compliance indicator "@", the separators LF, RS and CR and the header: file type "ANSI " (or
 * "AAMVA"), the six-digit issuer identification number (IIN), the AAMVA version, from version 2
 * the jurisdiction version, and the number of subfiles. Each subfile designator that follows is
 * its type, offset from the "@" and length (2, 4 and 4 characters); a subfile is its type, then
 * its data elements, each ended by LF, and a closing CR. The first subfile of a type known here
 * gives the document. Text with no AAMVA header is tried as a headerless vehicle document, then
 * as a one-dimensional barcode.
 */
using BarcodeParser.Documents.Base;
using BarcodeParser.Documents.Identification;
using BarcodeParser.Documents.OneDimensional;
using BarcodeParser.Documents.VehicleDocument;
using BarcodeParser.Models;
using BarcodeParser.Models.Enums;

namespace BarcodeParser;

public class Barcode
{
    private const int HeaderStartOffset = 4;
    private const int SubfileDesignatorLength = 10;

    public BaseDocument? TryParse(string data)
    {
        if (string.IsNullOrWhiteSpace(data))
            return null;

        try
        {
            return ReadAamvaFile(data) ?? (BaseDocument?)HeaderlessVehicleDocument.TryRead(data) ?? Document1D.TryRead(data);
        }
        catch (Exception ex) when (ex is FormatException or ArgumentException)
        {
            return null;
        }
    }

    private static BaseDocument? ReadAamvaFile(string data)
    {
        var header = data.IndexOf("ANSI ", StringComparison.Ordinal);
        if (header < 0)
            header = data.IndexOf("AAMVA", StringComparison.Ordinal);
        if (header < 0)
            return null;

        // Offsets count from the "@", which a scanner may have sent without the separators.
        var fileStart = header - HeaderStartOffset;
        var issuer = new Header { IssuerIdentification = (IssuerIdentification)int.Parse(data.Substring(header + 5, 6)) };
        var version = int.Parse(data.Substring(header + 11, 2));
        var position = header + (version >= 2 ? 15 : 13);
        var entries = int.Parse(data.Substring(position, 2));
        var designators = position + 2;
        var directoryEnd = designators + entries * SubfileDesignatorLength;

        for (var entry = designators; entry < directoryEnd; entry += SubfileDesignatorLength)
        {
            var type = data.Substring(entry, 2);
            Func<DataElements, BaseDocument>? create = type switch
            {
                "DL" => elements => new DriversLicenseDocument(issuer, elements),
                "ID" => elements => new IdentificationCardDocument(issuer, elements),
                "RG" => elements => new RegistrationDocument(issuer, elements),
                "MC" => elements => new MotorCarrierDocument(issuer, elements),
                "TL" => elements => new TitleDocument(issuer, elements),
                "VH" => elements => new VehicleDocument(issuer, elements),
                "VO" => elements => new VehicleOwnersDocument(issuer, elements),
                "VS" => elements => new VehicleSafetyInspectionDocument(issuer, elements),
                _ => null,
            };
            if (create is null)
                continue;

            var start = fileStart + int.Parse(data.Substring(entry + 2, 4));
            if (start < directoryEnd || start + 2 > data.Length || string.CompareOrdinal(data, start, type, 0, 2) != 0)
                start = data.IndexOf(type, directoryEnd, StringComparison.Ordinal);
            if (start < 0)
                continue;

            var end = Math.Min(data.Length, start + int.Parse(data.Substring(entry + 6, 4)));
            return create(new DataElements(data[(start + 2)..end].Split('\n', '\r')));
        }

        return null;
    }
}

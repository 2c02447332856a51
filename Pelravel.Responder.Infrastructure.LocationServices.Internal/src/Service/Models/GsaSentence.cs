/*
 * Holds one GPS satellite status (GSA) sentence: its mode, fix type, up to twelve satellite IDs,
 * and the PDOP, HDOP and VDOP values. TryParse reads a raw sentence into these fields, and
 * ToString writes them back out in the same comma-separated layout.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service.Models;

public struct GsaSentence
{
    public string? Mode { get; set; }

    public int FixType { get; set; }

    public List<int> SatelliteIds { get; set; }

    public double Pdop { get; set; }
    public double Hdop { get; set; }
    public double Vdop { get; set; }

    public GsaSentence()
    {
        SatelliteIds = new List<int>();
        Mode = null;
        FixType = 0;
        Pdop = 0;
        Hdop = 0;
        Vdop = 0;
    }

    public override string ToString()
    {
        // DOP values are written to one decimal place, so 2.31 becomes "2.3", and no checksum is
        // appended.
        return FormattableString.Invariant($"$GPGSA,{Mode},{FixType},{SatelliteIdsToString(SatelliteIds)},{Pdop:0.0},{Hdop:0.0},{Vdop:0.0}");
    }

    private static string SatelliteIdsToString(List<int> satelliteIds)
    {
        // The official spec says we can output null fields if we don't have 
        return string.Join(",", satelliteIds.Select(x => x.ToString()).Concat(Enumerable.Repeat("", 12 - satelliteIds.Count)).ToList());
    }

    public static bool TryParse(string rawSentence, out GsaSentence gsaSentence)
    {
        // A false result leaves the default struct, in which SatelliteIds is null because the
        // parameterless constructor does not run.
        gsaSentence = default;

        if (string.IsNullOrWhiteSpace(rawSentence) || !rawSentence.StartsWith("$GPGSA"))
            return false;

        // Example: $GPGSA,A,3,13,11,22,19,,,,,,,,,2.31,1.22,1.97*35
        var substrings = rawSentence.Split(',');
        // At least 18 fields are required: the tag, mode, fix type, twelve satellite slots and
        // three DOP values; any extra fields are ignored.
        if (substrings.Length < 18)
            return false;

        gsaSentence = new GsaSentence
        {
            Mode = substrings[1],
            FixType = int.TryParse(substrings[2], out int fix) ? fix : 0,
        };

        // In the example, empty slots fail to parse and are skipped, leaving SatelliteIds as 13,
        // 11, 22 and 19.
        for (int i = 3; i <= 14; i++)
        {
            if (int.TryParse(substrings[i], out int satId))
                gsaSentence.SatelliteIds.Add(satId);
        }

        gsaSentence.Pdop = double.TryParse(substrings[15], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var p) ? p : 0;
        gsaSentence.Hdop = double.TryParse(substrings[16], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var h) ? h : 0;
        // The last field carries the checksum, so "1.97*35" is split at '*' to give 1.97.
        gsaSentence.Vdop = double.TryParse(substrings[17].Split('*')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var v) ? v : 0;

        return true;
    }
}

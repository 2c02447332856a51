/*
 * Stand-in for BarcodeParser.Models: the header of an AAMVA file (its issuer) and the name,
 * address, weight and height read from a document's data elements.
 */
using BarcodeParser.Models.Enums;

namespace BarcodeParser.Models;

public class Header
{
    public IssuerIdentification IssuerIdentification { get; init; }
}

public class BaseName
{
    public string? First { get; init; }
    public string? Middle { get; init; }
    public string? Last { get; init; }
    public string? Suffix { get; init; }
}

public class BaseAddress
{
    public string? StreetLine1 { get; init; }
    public string? City { get; init; }
    public string? JurisdictionCode { get; init; }
    public string? PostalCode { get; init; }
}

public class Weight
{
    public double? Kilograms { get; init; }
    public WeightRange? WeightRange { get; init; }
}

public class Height
{
    public double Centimeters { get; init; }
}

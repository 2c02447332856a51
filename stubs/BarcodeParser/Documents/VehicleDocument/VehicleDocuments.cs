/*
 * Stand-in for BarcodeParser.Documents.VehicleDocument: the vehicle documents. No public standard
 * at hand lays out their subfiles, so they take the plainest form their fields imply, in the AAMVA
 * file of the DL/ID card design standard: subfile types RG (registration), MC (motor carrier),
 * TL (title), VH (vehicle), VO (vehicle owners) and VS (vehicle safety inspection); element IDs
 * VIN, PLT plate number, MAK make, MDL model, MYR model year, COL colour, BDY body style and
 * TYP vehicle type, and the DL/ID standard's own DBA expiry, DCS/DAC/DAD/DCU name and
 * DAG/DAI/DAJ/DAK address. A headerless document is the same elements after one line holding
 * only the issuer's IIN, with no AAMVA header; it needs a VIN and an expiry.
 */
using BarcodeParser.Documents.Base;
using BarcodeParser.Models;
using BarcodeParser.Models.Enums;

namespace BarcodeParser.Documents.VehicleDocument;

/// <summary>
/// Each document class copies the fields of one subfile from DataElements by their three-letter
/// element IDs. A missing or empty element gives null, and names and addresses are built by
/// DataElements. HeaderlessVehicleDocument.TryRead splits the text into trimmed, non-empty lines
/// and requires the first line to be six ASCII digits, which it casts to the issuer. It reads the
/// remaining lines as elements and gives null unless a VIN and a DBA date that parses are both
/// present.
/// </summary>
public class RegistrationDocument : BasePDF417
{
    internal RegistrationDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        RegistrationPlateNumber = elements.Text("PLT");
        VehicleMake = elements.Text("MAK");
        VehicleModel = elements.Text("MDL");
        VehicleModelYear = elements.Text("MYR");
        VehicleColor = elements.Text("COL");
        VehicleBodyStyle = elements.Text("BDY");
        RegistrationExpirationDate = elements.Date("DBA");
        RegistrantName = elements.Name();
        RegistrantAddress = elements.Address();
    }

    public string? Vin { get; }
    public string? RegistrationPlateNumber { get; }
    public string? VehicleMake { get; }
    public string? VehicleModel { get; }
    public string? VehicleModelYear { get; }
    public string? VehicleColor { get; }
    public string? VehicleBodyStyle { get; }
    public DateTime? RegistrationExpirationDate { get; }
    public BaseName? RegistrantName { get; }
    public BaseAddress? RegistrantAddress { get; }
}

public class MotorCarrierDocument : BasePDF417
{
    internal MotorCarrierDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        RegistrationPlateNumber = elements.Text("PLT");
        VehicleMake = elements.Text("MAK");
        ModelYear = elements.Text("MYR");
        VehicleType = elements.Text("TYP");
        RegistrationExpirationDate = elements.Date("DBA");
        RegistrantAddress = elements.Address();
    }

    public string? Vin { get; }
    public string? RegistrationPlateNumber { get; }
    public string? VehicleMake { get; }
    public string? ModelYear { get; }
    public string? VehicleType { get; }
    public DateTime? RegistrationExpirationDate { get; }
    public BaseAddress? RegistrantAddress { get; }
}

public class TitleDocument : BasePDF417
{
    internal TitleDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        VehicleMake = elements.Text("MAK");
        VehicleModel = elements.Text("MDL");
        ModelYear = elements.Text("MYR");
        VehicleColor = elements.Text("COL");
        VehicleBodyStyle = elements.Text("BDY");
        TitleName = elements.Name();
        TitleAddress = elements.Address();
    }

    public string? Vin { get; }
    public string? VehicleMake { get; }
    public string? VehicleModel { get; }
    public string? ModelYear { get; }
    public string? VehicleColor { get; }
    public string? VehicleBodyStyle { get; }
    public BaseName? TitleName { get; }
    public BaseAddress? TitleAddress { get; }
}

public class VehicleDocument : BasePDF417
{
    internal VehicleDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        VehicleMake = elements.Text("MAK");
        VehicleModel = elements.Text("MDL");
        VehicleYear = elements.Text("MYR");
        BodyStyle = elements.Text("BDY");
    }

    public string? Vin { get; }
    public string? VehicleMake { get; }
    public string? VehicleModel { get; }
    public string? VehicleYear { get; }
    public string? BodyStyle { get; }
}

public class VehicleOwnersDocument : BasePDF417
{
    internal VehicleOwnersDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        FirstOwnerName = elements.Name();
        MailingAddress = elements.Address();
    }

    public string? Vin { get; }
    public BaseName? FirstOwnerName { get; }
    public BaseAddress? MailingAddress { get; }
}

public class VehicleSafetyInspectionDocument : BasePDF417
{
    internal VehicleSafetyInspectionDocument(Header header, DataElements elements) : base(header)
    {
        Vin = elements.Text("VIN");
        VehicleMake = elements.Text("MAK");
        VehicleModel = elements.Text("MDL");
        VehicleBodyStyle = elements.Text("BDY");
    }

    public string? Vin { get; }
    public string? VehicleMake { get; }
    public string? VehicleModel { get; }
    public string? VehicleBodyStyle { get; }
}

public class HeaderlessVehicleDocument : BasePDF417
{
    private HeaderlessVehicleDocument(Header header, DataElements elements, string vin, DateTime licensePlateExpiry) : base(header)
    {
        Vin = vin;
        LicensePlate = elements.Text("PLT");
        VehicleMake = elements.Text("MAK");
        VehicleModel = elements.Text("MDL");
        RegisterYear = elements.Text("MYR");
        VehicleType = elements.Text("TYP");
        LicensePlateExpiry = licensePlateExpiry;
        Name = elements.Name();
        Address = elements.Address();
    }

    public string Vin { get; }
    public string? LicensePlate { get; }
    public string? VehicleMake { get; }
    public string? VehicleModel { get; }
    public string? RegisterYear { get; }
    public string? VehicleType { get; }
    public DateTime LicensePlateExpiry { get; }
    public BaseName? Name { get; }
    public BaseAddress? Address { get; }

    internal static HeaderlessVehicleDocument? TryRead(string data)
    {
        var lines = data.Split(['\n', '\r'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (lines.Length < 2 || lines[0].Length != 6 || !lines[0].All(char.IsAsciiDigit))
            return null;

        var elements = new DataElements(lines.Skip(1));
        return elements.Text("VIN") is { } vin && elements.Date("DBA") is { } expiry
            ? new HeaderlessVehicleDocument(new Header { IssuerIdentification = (IssuerIdentification)int.Parse(lines[0]) }, elements, vin, expiry)
            : null;
    }
}

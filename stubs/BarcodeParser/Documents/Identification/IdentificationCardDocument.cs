/*
 * Stand-in for BarcodeParser.Documents.Identification: an ID card (AAMVA subfile "ID") and a
 * driver licence (subfile "DL"), read from the AAMVA DL/ID card design standard's data elements:
 * DAQ number, DCF document discriminator, DBB birth, DBD issue and DBA expiry dates, DBC sex,
 * DAY eyes, DAZ hair, DCL race or ethnicity, DAW/DAX/DCE weight, DAU height, DCS/DAC/DAD/DCU name,
 * DAG/DAI/DAJ/DAK address; a licence adds the jurisdiction's vehicle class, restriction and
 * endorsement codes (DCA, DCB, DCD) and the standard ones (DCM, DCO, DCN).
 */
using BarcodeParser.Documents.Base;
using BarcodeParser.Models;
using BarcodeParser.Models.Enums;
using BarcodeParser.Util;

namespace BarcodeParser.Documents.Identification;

public class IdentificationCardDocument : BasePDF417
{
    internal IdentificationCardDocument(Header header, DataElements elements) : base(header)
    {
        IdNumber = elements.Text("DAQ");
        DocumentDiscriminator = elements.Text("DCF");
        DateOfBirth = elements.Date("DBB");
        IssueDate = elements.Date("DBD");
        ExpirationDate = elements.Date("DBA");
        Sex = AttributeUtil.FromCodedValue<Sex>(elements.Text("DBC")) ?? Sex.NotSpecified;
        EyeColor = AttributeUtil.FromCodedValue<EyeColor>(elements.Text("DAY"));
        HairColor = AttributeUtil.FromCodedValue<HairColor>(elements.Text("DAZ"));
        Ethnicity = AttributeUtil.FromCodedValue<Ethnicity>(elements.Text("DCL"));
        Weight = elements.Weight();
        Height = elements.Height();
        Name = elements.Name();
        Address = elements.Address();
    }

    public string? IdNumber { get; }
    public string? DocumentDiscriminator { get; }
    public DateTime? DateOfBirth { get; }
    public DateTime? IssueDate { get; }
    public DateTime? ExpirationDate { get; }
    public Sex Sex { get; }
    public EyeColor? EyeColor { get; }
    public HairColor? HairColor { get; }
    public Ethnicity? Ethnicity { get; }
    public Weight? Weight { get; }
    public Height? Height { get; }
    public BaseName? Name { get; }
    public BaseAddress? Address { get; }
}

public class DriversLicenseDocument : IdentificationCardDocument
{
    internal DriversLicenseDocument(Header header, DataElements elements) : base(header, elements)
    {
        Jurisdiction = new DriversLicenseJurisdiction
        {
            VehicleClass = elements.Text("DCA"),
            RestrictionCodes = elements.Text("DCB"),
            EndorsementCodes = elements.Text("DCD"),
        };
        StandardVehicleClassification = elements.Text("DCM");
        StandardRestrictionCode = elements.Text("DCO");
        StandardEndorsementCode = elements.Text("DCN");
    }

    public DriversLicenseJurisdiction Jurisdiction { get; }
    public string? StandardVehicleClassification { get; }
    public string? StandardRestrictionCode { get; }
    public string? StandardEndorsementCode { get; }
}

public class DriversLicenseJurisdiction
{
    public string? VehicleClass { get; init; }
    public string? RestrictionCodes { get; init; }
    public string? EndorsementCodes { get; init; }
}

/*
 * Stand-in for BarcodeParser.Models.Enums: the coded values of the AAMVA DL/ID card design
 * standard that the documents read (sex DBC, eye colour DAY, hair colour DAZ, race or ethnicity
 * DCL, weight range DCE) and the issuer identification numbers (IIN) of the US and Canadian
 * jurisdictions. A text code stands in [Description]; a numeric code is the value itself.
 */
using System.ComponentModel;

namespace BarcodeParser.Models.Enums;

/// <summary>
/// These enums turn a data element's code into a value through AttributeUtil.FromCodedValue, which
/// ignores case and gives null for a code that no member carries. When that happens for sex, the ID
/// card document falls back to NotSpecified. Weight range codes and the six-digit issuer numbers
/// match by their numeric values.
/// </summary>
public enum Sex
{
    Male = 1,
    Female = 2,
    NotSpecified = 9,
}

public enum EyeColor
{
    [Description("BLK")] Black,
    [Description("BLU")] Blue,
    [Description("BRO")] Brown,
    [Description("GRY")] Gray,
    [Description("GRN")] Green,
    [Description("HAZ")] Hazel,
    [Description("MAR")] Maroon,
    [Description("PNK")] Pink,
    [Description("DIC")] Dichromatic,
    [Description("UNK")] Unknown,
}

public enum HairColor
{
    [Description("BAL")] Bald,
    [Description("BLK")] Black,
    [Description("BLN")] Blond,
    [Description("BRO")] Brown,
    [Description("GRY")] Gray,
    [Description("RED")] RedAuburn,
    [Description("SDY")] Sandy,
    [Description("WHI")] White,
    [Description("UNK")] Unknown,
}

public enum Ethnicity
{
    [Description("AI")] AlaskanOrAmericanIndian,
    [Description("AP")] AsianOrPacificIslander,
    [Description("BK")] Black,
    [Description("H")] HispanicOrigin,
    [Description("O")] NonHispanic,
    [Description("U")] Unknown,
    [Description("W")] White,
}

public enum WeightRange
{
    UpTo70Pounds = 0,
    From71To100Pounds = 1,
    From101To130Pounds = 2,
    From131To160Pounds = 3,
    From161To190Pounds = 4,
    From191To220Pounds = 5,
    From221To250Pounds = 6,
    From251To280Pounds = 7,
    From281To320Pounds = 8,
    Over320Pounds = 9,
}

public enum IssuerIdentification
{
    Virginia = 636000,
    NewYork = 636001,
    Massachusetts = 636002,
    Maryland = 636003,
    NorthCarolina = 636004,
    SouthCarolina = 636005,
    Connecticut = 636006,
    Louisiana = 636007,
    Montana = 636008,
    NewMexico = 636009,
    Florida = 636010,
    Delaware = 636011,
    Ontario = 636012,
    NovaScotia = 636013,
    California = 636014,
    Texas = 636015,
    NewfoundlandAndLabrador = 636016,
    NewBrunswick = 636017,
    Iowa = 636018,
    Guam = 636019,
    Colorado = 636020,
    Arkansas = 636021,
    Kansas = 636022,
    Ohio = 636023,
    Vermont = 636024,
    Pennsylvania = 636025,
    Arizona = 636026,
    BritishColumbia = 636028,
    Oregon = 636029,
    Missouri = 636030,
    Wisconsin = 636031,
    Michigan = 636032,
    Alabama = 636033,
    NorthDakota = 636034,
    Illinois = 636035,
    NewJersey = 636036,
    Indiana = 636037,
    Minnesota = 636038,
    NewHampshire = 636039,
    Utah = 636040,
    Maine = 636041,
    SouthDakota = 636042,
    DistrictOfColumbia = 636043,
    Saskatchewan = 636044,
    Washington = 636045,
    Kentucky = 636046,
    Hawaii = 636047,
    Manitoba = 636048,
    Nevada = 636049,
    Idaho = 636050,
    Mississippi = 636051,
    RhodeIsland = 636052,
    Tennessee = 636053,
    Nebraska = 636054,
    Georgia = 636055,
    Oklahoma = 636058,
    Alaska = 636059,
    Wyoming = 636060,
    WestVirginia = 636061,
    VirginIslands = 636062,
    PrinceEdwardIsland = 604426,
    AmericanSamoa = 604427,
    Quebec = 604428,
    Yukon = 604429,
    NorthernMarianaIslands = 604430,
    PuertoRico = 604431,
    Alberta = 604432,
    Nunavut = 604433,
    NorthwestTerritories = 604434,
}

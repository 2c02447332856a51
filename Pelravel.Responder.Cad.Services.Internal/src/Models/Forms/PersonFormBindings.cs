using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

/// <summary>
/// Holds the bindings for the person form.
/// </summary>
public static class PersonFormBindings
{
    /// <summary>
    /// The subject section name.
    /// </summary>
    public const string SubjectSectionName = "subject";
    
    /// <summary>
    /// The subject role field name.
    /// </summary>
    public const string SubjectRoleFieldName = "roleKey";
    
    /// <summary>
    /// The subject section path.
    /// </summary>
    public const string SubjectSectionPath = "subjects[0]";
    
    /// <summary>
    /// The personal info section name.
    /// </summary>
    public const string PersonalInfoSectionName = "personalInfo";
    
    /// <summary>
    /// The additional info section name.
    /// </summary>
    public const string AdditionalInfoSectionName = "additionalInfo";
    
    /// <summary>
    /// The person field name.
    /// </summary>
    public const string PersonFieldName = "person";
    
    /// <summary>
    /// The id field name.
    /// </summary>
    public const string IdFieldName = "key";
    
    /// <summary>
    /// The first name field name.
    /// </summary>
    public const string FirstNameFieldName = "firstName";

    /// <summary>
    /// The middle name field name.
    /// </summary>
    public const string MiddleNameFieldName = "middleName";
    
    /// <summary>
    /// The last name field name.
    /// </summary>
    public const string LastNameFieldName = "lastName";
    
    /// <summary>
    /// The callback number field name.
    /// </summary>
    public const string CallbackNumberFieldName = "phone";
    
    /// <summary>
    /// The address field name.
    /// </summary>
    public const string AddressFieldName = "address";
    
    /// <summary>
    /// The date of birth field name.
    /// </summary>
    public const string DateOfBirthFieldName = "dateOfBirth";
    
    /// <summary>
    /// The driver license field name.
    /// </summary>
    public const string DriverLicenseFieldName = "driverLicenseNumber";
    
    /// <summary>
    /// The drivers license state field name.
    /// </summary>
    public const string DriversLicenseStateFieldName = "driverLicenseStateKey";
    
    /// <summary>
    /// The additional details field name.
    /// </summary>
    public const string AdditionalDetailsFieldName = "comment";
    
    /// <summary>
    /// The race field name.
    /// </summary>
    public const string RaceFieldName = "raceKey";
    
    /// <summary>
    /// The sex field name.
    /// </summary>
    public const string SexFieldName = "genderKey";
    
    /// <summary>
    /// The age field name.
    /// </summary>
    public const string AgeFieldName = "age";
    
    /// <summary>
    /// The height field name.
    /// </summary>
    public const string HeightFieldName = "height";
    
    /// <summary>
    /// The weight field name.
    /// </summary>
    public const string WeightFieldName = "weight";
    
    /// <summary>
    /// The build field name.
    /// </summary>
    public const string BuildFieldName = "buildKey";

    /// <summary>
    /// The relative date of birth path.
    /// </summary>
    public const string RelativeDateOfBirthPath = "../dateOfBirth";
    
    /// <summary>
    /// The relative age path.
    /// </summary>
    public const string RelativeAgePath = "../age";
    
    private static string ToSubjectSectionPath(string location) =>
        $"$.{SubjectSectionPath}.{location}";
    
    private static string ToSubjectPersonPath(string location) =>
        ToSubjectSectionPath(PersonFieldName) + "." + location;

    private static string ToLocationPath(string location) =>
        ToSubjectPersonPath(AddressFieldName + "[0]." + location) ?? "";

    private static string ToAddressPath(string location) =>
        ToLocationPath(AddressFieldName) + "." + location;
    
    /// <summary>
    /// The binding for the incident id.
    /// </summary>
    public static readonly SimplePrimitiveBinding IdBinding = new()
    {
        FieldPath = ToSubjectSectionPath(IdFieldName)
    };
    
    /// <summary>
    /// The binding for the incident subject role id.
    /// </summary>
    public static readonly ChoicePrimitiveBinding SubjectRoleBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSubjectSectionPath(SubjectRoleFieldName),
    };
    
    /// <summary>
    /// The binding for the incident person first name.
    /// </summary>
    public static readonly SimplePrimitiveBinding FirstNameBinding = new()
    {
        FieldPath = ToSubjectPersonPath(FirstNameFieldName)
    };
    
    /// <summary>
    /// The binding for the incident person middle name.
    /// </summary>
    public static readonly SimplePrimitiveBinding MiddleNameBinding = new()
    {
        FieldPath = ToSubjectPersonPath(MiddleNameFieldName)
    };
    
    /// <summary>
    /// The binding for the incident person last name.
    /// </summary>
    public static readonly SimplePrimitiveBinding LastNameBinding = new()
    {
        FieldPath = ToSubjectPersonPath(LastNameFieldName)
    };
    
    /// <summary>
    /// The binding for the incident callback number.
    /// </summary>
    public static readonly SimplePrimitiveBinding CallbackNumberBinding = new()
    {
        FieldPath = ToSubjectPersonPath(CallbackNumberFieldName)
    };
    
    /// <summary>
    /// The binding for the incident date of birth.
    /// </summary>
    public static readonly SimplePrimitiveBinding DateOfBirthBinding = new()
    {
        FieldPath = ToSubjectPersonPath(DateOfBirthFieldName)
    };

    /// <summary>
    /// The binding for the incident additional details.
    /// </summary>
    public static readonly SimplePrimitiveBinding AdditionalDetailsBinding = new ()
    {
        FieldPath = ToSubjectPersonPath(AdditionalDetailsFieldName)
    };
    
    /// <summary>
    /// The binding for the incident person race.
    /// </summary>
    public static readonly ChoicePrimitiveBinding RaceBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSubjectPersonPath(RaceFieldName),
    };
    
    /// <summary>
    /// The binding for the incident person sex.
    /// </summary>
    public static readonly ChoicePrimitiveBinding SexBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSubjectPersonPath(SexFieldName),
    };

    /// <summary>
    /// The binding for the incident person age.
    /// </summary>
    public static readonly SimplePrimitiveBinding AgeBinding = new ()
    {
        FieldPath = ToSubjectPersonPath(AgeFieldName)
    };

    /// <summary>
    /// The binding for the incident person height.
    /// </summary>
    public static readonly RangePrimitiveBinding HeightBinding = new()
    {
        ExactOrMinPath = ToSubjectPersonPath(HeightFieldName)
    };

    /// <summary>
    /// The binding for the incident person weight.
    /// </summary>
    public static readonly SimplePrimitiveBinding WeightBinding = new()
    {
        FieldPath = ToSubjectPersonPath(WeightFieldName)
    };
    
    /// <summary>
    /// The binding for the incident person build.
    /// </summary>
    public static readonly ChoicePrimitiveBinding BuildBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSubjectPersonPath(BuildFieldName),
    };

    /// <summary>
    /// The binding for the incident person driver license.
    /// </summary>
    public static readonly SimplePrimitiveBinding DriverLicenceBinding = new()
    {
        FieldPath = ToSubjectPersonPath(DriverLicenseFieldName)
    };
    
    /// <summary>
    /// The binding for the incident person drivers license state.
    /// </summary>
    public static readonly ChoicePrimitiveBinding DriversLicenceStateBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSubjectPersonPath(DriversLicenseStateFieldName),
    };
    
    /// <summary>
    /// The binding for the incident address id.
    /// </summary>
    /// <remarks>
    /// This is the location index of the first location at index 0.
    /// </remarks>
    public static readonly SimplePrimitiveBinding AddressIdBinding = new()
    {
        FieldPath = ToLocationPath(IdFieldName)
    };

    /// <summary>
    /// The binding for the incident address.
    /// </summary>
    /// <remarks>
    /// This is the location index of the first location at index 0.
    /// </remarks>
    public static readonly IAddressPrimitiveBinding AddressBinding = new AddressPrimitiveBinding
    {
        StreetFullTextPath = ToAddressPath("fullText"),
        CityPath = ToAddressPath("city"),
        StatePath = ToAddressPath("state"),
        ZipPath = ToAddressPath("zip"),
        LatitudePath = ToAddressPath("latitude"),
        LongitudePath = ToAddressPath("longitude"),
        VerifiedPath = ToAddressPath("isVerified"),
        LocationNamePath = ToAddressPath("commonPlace"),
    };
}

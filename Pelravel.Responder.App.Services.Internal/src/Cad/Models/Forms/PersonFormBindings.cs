/*
 * Holds the field names and binding paths that place each person field inside incident data,
 * always under the first subject. Private helpers build each path by nesting prefixes: the subject
 * section, then person, then the first address entry. PersonForm reuses these names as keys,
 * including the date-of-birth name it reads and writes in AdditionalProperties.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class PersonFormBindings
{
    public const string SubjectSectionName = "subject";
    public const string SubjectRoleFieldName = "roleKey";
    /// <summary>
    /// Every binding below addresses only the first subject in the list.
    /// </summary>
    public const string SubjectSectionPath = "subjects[0]";

    public const string PersonalInfoSectionName = "personalInfo";
    public const string AdditionalInfoSectionName = "additionalInfo";

    public const string PersonFieldName = "person";
    /// <summary>
    /// Shared by the subject key, the address key and PersonForm's IdFieldName.
    /// </summary>
    public const string IdFieldName = "key";
    public const string FirstNameFieldName = "firstName";
    public const string MiddleNameFieldName = "middleName";
    public const string LastNameFieldName = "lastName";
    public const string CallbackNumberFieldName = "phone";
    public const string AddressFieldName = "address";
    /// <summary>
    /// Must match the key PersonForm uses in AdditionalProperties, because DateOfBirthBinding ends
    /// in this name; renaming it changes both places.
    /// </summary>
    public const string DateOfBirthFieldName = "dateOfBirthDate";
    public const string DriverLicenseFieldName = "driverLicenseNumber";
    public const string DriversLicenseStateFieldName = "driverLicenseStateKey";
    public const string AdditionalDetailsFieldName = "comment";
    public const string RaceFieldName = "raceKey";
    public const string SexFieldName = "genderKey";
    public const string AgeFieldName = "age";
    public const string HeightFieldName = "height";
    public const string WeightFieldName = "weight";
    public const string BuildFieldName = "buildKey";

    /// <summary>
    /// Relative paths step up one level to a sibling field, e.g. "../dateOfBirthDate".
    /// </summary>
    public const string RelativeDateOfBirthPath = $"../{DateOfBirthFieldName}";
    public const string RelativeAgePath = $"../{AgeFieldName}";

    /// <summary>
    /// Example: IdFieldName gives "$.subjects[0].key".
    /// </summary>
    private static string ToSubjectSectionPath(string location) => $"$.{SubjectSectionPath}.{location}";

    /// <summary>
    /// Example: FirstNameFieldName gives "$.subjects[0].person.firstName".
    /// </summary>
    private static string ToSubjectPersonPath(string location) => $"{ToSubjectSectionPath(PersonFieldName)}.{location}";

    /// <summary>
    /// Example: IdFieldName gives "$.subjects[0].person.address[0].key".
    /// </summary>
    private static string ToLocationPath(string location) => ToSubjectPersonPath($"{AddressFieldName}[0].{location}") ?? "";

    /// <summary>
    /// Passes AddressFieldName into ToLocationPath, so "city" gives
    /// "$.subjects[0].person.address[0].address.city".
    /// </summary>
    private static string ToAddressPath(string location) => $"{ToLocationPath(AddressFieldName)}.{location}";

    public static readonly SimplePrimitiveBinding IdBinding = new() { FieldPath = ToSubjectSectionPath(IdFieldName) };
    /// <summary>
    /// The id and the role sit directly on the subject, beside each other, and not under person;
    /// choice bindings name "id" as their CodeBinding.
    /// </summary>
    public static readonly ChoicePrimitiveBinding SubjectRoleBinding = new() { CodeBinding = "id", FieldPath = ToSubjectSectionPath(SubjectRoleFieldName) };
    public static readonly SimplePrimitiveBinding FirstNameBinding = new() { FieldPath = ToSubjectPersonPath(FirstNameFieldName) };
    public static readonly SimplePrimitiveBinding MiddleNameBinding = new() { FieldPath = ToSubjectPersonPath(MiddleNameFieldName) };
    public static readonly SimplePrimitiveBinding LastNameBinding = new() { FieldPath = ToSubjectPersonPath(LastNameFieldName) };
    public static readonly SimplePrimitiveBinding CallbackNumberBinding = new() { FieldPath = ToSubjectPersonPath(CallbackNumberFieldName) };
    public static readonly SimplePrimitiveBinding DateOfBirthBinding = new() { FieldPath = ToSubjectPersonPath(DateOfBirthFieldName) };
    public static readonly SimplePrimitiveBinding AdditionalDetailsBinding = new() { FieldPath = ToSubjectPersonPath(AdditionalDetailsFieldName) };
    public static readonly ChoicePrimitiveBinding RaceBinding = new() { CodeBinding = "id", FieldPath = ToSubjectPersonPath(RaceFieldName) };
    public static readonly ChoicePrimitiveBinding SexBinding = new() { CodeBinding = "id", FieldPath = ToSubjectPersonPath(SexFieldName) };
    public static readonly SimplePrimitiveBinding AgeBinding = new() { FieldPath = ToSubjectPersonPath(AgeFieldName) };
    /// <summary>
    /// Only ExactOrMinPath is set, so height is bound through a single path.
    /// </summary>
    public static readonly RangePrimitiveBinding HeightBinding = new() { ExactOrMinPath = ToSubjectPersonPath(HeightFieldName) };
    public static readonly SimplePrimitiveBinding WeightBinding = new() { FieldPath = ToSubjectPersonPath(WeightFieldName) };
    public static readonly ChoicePrimitiveBinding BuildBinding = new() { CodeBinding = "id", FieldPath = ToSubjectPersonPath(BuildFieldName) };
    public static readonly SimplePrimitiveBinding DriverLicenceBinding = new() { FieldPath = ToSubjectPersonPath(DriverLicenseFieldName) };
    public static readonly ChoicePrimitiveBinding DriversLicenceStateBinding = new() { CodeBinding = "id", FieldPath = ToSubjectPersonPath(DriversLicenseStateFieldName) };
    // Address bindings
    public static readonly SimplePrimitiveBinding AddressIdBinding = new() { FieldPath = ToLocationPath(IdFieldName) };
    /// <summary>
    /// Each address part gets its own path under the same nested address object; see ToAddressPath
    /// for the full shape.
    /// </summary>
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

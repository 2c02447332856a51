using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;

/// <summary>
/// Primitive data types supported by forms.
/// </summary>
public enum FormFieldKind
{
    [EnumMember(Value = "address")]
    AddressFormField,

    [EnumMember(Value = "boolean")]
    BooleanFormField,

    [EnumMember(Value = "choice")]
    ChoiceFormField,

    [EnumMember(Value = "date")]
    DateFormField,

    [EnumMember(Value = "dependentChoice")]
    DependentChoiceFormField,

    [EnumMember(Value = "dependentMultiselectChoice")]
    DependentMultiselectChoiceFormField,

    [EnumMember(Value = "integer")]
    IntegerFormField,

    [EnumMember(Value = "location")]
    LocationFormField,

    [EnumMember(Value = "multiselectChoice")]
    MultiselectChoiceFormField,

    [EnumMember(Value = "photos")]
    PhotosFormField,

    [EnumMember(Value = "real")]
    RealFormField,

    [EnumMember(Value = "signature")]
    SignatureFormField,

    [EnumMember(Value = "text")]
    TextFormField,

    [EnumMember(Value = "time")]
    TimeFormField,

    [EnumMember(Value = "timestamp")]
    TimestampFormField,

    [EnumMember(Value = "yearMonth")]
    YearMonthFormField,

    /// <summary>
    /// Multiple fields of any kind under a common label and mode.
    /// </summary>
    [EnumMember(Value = "record")]
    Record,

    /// <summary>
    /// Multiple record fields under a common label and mode.
    /// </summary>
    [EnumMember(Value = "list")]
    List,

    // This is the only field type that should ever be added under a list field.
    // Normal choice fields can only be saved in an agency field scope.
    [EnumMember(Value = "listItemChoice")]
    ListItemChoiceFormField,

    // This is the only field type that should ever be added under a list field.
    // Normal multiselect choice fields can only be saved in an agency field scope.
    [EnumMember(Value = "multiselectListItemChoice")]
    MultiselectListItemChoiceFormField,

    [EnumMember(Value = "multiselectText")]
    MultiselectTextField,

    [EnumMember(Value = "suggestingText")]
    SuggestingTextField,

    [EnumMember(Value = "dependentSuggestingText")]
    DependentSuggestingTextField,

    [EnumMember(Value = "multiselectSuggestingText")]
    MultiselectSuggestingTextField,

    [EnumMember(Value = "dependentMultiselectSuggestingText")]
    DependentMultiselectSuggestingTextField,

    [EnumMember(Value = "age")]
    AgeFormField,

    [EnumMember(Value = "measurement")]
    MeasurementFormField,
}

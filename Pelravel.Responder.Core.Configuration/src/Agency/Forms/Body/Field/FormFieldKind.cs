/*
 * Lists every form field kind. Each kind's EnumMember value is the exact string it uses in
 * configuration JSON when read by a converter that honours EnumMember, such as
 * StringEnumConverter. Kinds are grouped as primitive or composite, and the composite specs pass
 * Record and List to their base constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field
{
    /// <summary>
    /// Numeric values follow declaration order. Inserting or reordering members changes the numbers
    /// of those that follow, which matters wherever the number is stored instead of the EnumMember
    /// string.
    /// </summary>
    public enum FormFieldKind
    {
        #region Primitive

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

        #endregion

        #region Composite

        /// <summary>
        /// RecordFormFieldSpec's constructor passes this kind, and BaseListFormSharedSpec passes
        /// List below.
        /// </summary>
        [EnumMember(Value = "record")]
        Record,

        [EnumMember(Value = "list")]
        List,

        [EnumMember(Value = "listItemChoice")]
        ListItemChoiceFormField,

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

        [EnumMember(Value = "richText")]
        RichTextFormField

        #endregion
    }
}

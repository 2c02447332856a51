/*
 * Root contract for field type specs, which Newtonsoft.Json deserializes polymorphically through
 * the JsonSubtypes converter. The converter reads the type property of each JSON object and builds
 * the class registered for that string, so one collection can hold address, choice, text, date and
 * other kinds behind this interface. Every spec exposes a name, a copyable flag and its kind as
 * FieldTypeType.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Newtonsoft.Json;
using JsonSubTypes;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    // Each KnownSubType line pairs a type string with a concrete class. A new field type needs its
    // own line here, or JSON carrying its string will not be bound to the new class.
    [JsonConverter(typeof(JsonSubtypes), "type")]
    [JsonSubtypes.KnownSubType(typeof(AddressFieldTypeSpec), "address")]
    [JsonSubtypes.KnownSubType(typeof(BooleanFieldTypeSpec), "boolean")]
    [JsonSubtypes.KnownSubType(typeof(SimpleChoiceFieldTypeSpec), "choice")]
    [JsonSubtypes.KnownSubType(typeof(CommentFieldTypeSpec), "comment")]
    [JsonSubtypes.KnownSubType(typeof(DateFieldTypeSpec), "date")]
    [JsonSubtypes.KnownSubType(typeof(DependentMultiselectChoiceFieldTypeSpec), "dependentMultiselectChoice")]
    [JsonSubtypes.KnownSubType(typeof(DependentChoiceFieldTypeSpec), "dependentChoice")]
    [JsonSubtypes.KnownSubType(typeof(IntegerFieldTypeSpec), "integer")]
    [JsonSubtypes.KnownSubType(typeof(LocationFieldTypeSpec), "location")]
    [JsonSubtypes.KnownSubType(typeof(MultiselectChoiceFieldTypeSpec), "multiselectChoice")]
    [JsonSubtypes.KnownSubType(typeof(PhotosFieldTypeSpec), "photos")]
    [JsonSubtypes.KnownSubType(typeof(RealFieldTypeSpec), "real")]
    [JsonSubtypes.KnownSubType(typeof(SignatureFieldTypeSpec), "signature")]
    [JsonSubtypes.KnownSubType(typeof(TextFieldTypeSpec), "text")]
    [JsonSubtypes.KnownSubType(typeof(TimeFieldTypeSpec), "time")]
    [JsonSubtypes.KnownSubType(typeof(TimestampFieldTypeSpec), "timestamp")]
    [JsonSubtypes.KnownSubType(typeof(YearMonthFieldTypeSpec), "yearMonth")]
    [JsonSubtypes.KnownSubType(typeof(MultiselectTextFieldTypeSpec), "multiselectText")]
    [JsonSubtypes.KnownSubType(typeof(SimpleListItemChoiceFieldTypeSpec), "listItemChoice")]
    [JsonSubtypes.KnownSubType(typeof(MultiselectListItemChoiceFieldTypeSpec), "multiselectListItemChoice")]
    [JsonSubtypes.KnownSubType(typeof(SingleSuggestingTextFieldTypeSpec), "suggestingText")]
    [JsonSubtypes.KnownSubType(typeof(DependentSuggestingTextFieldTypeSpec), "dependentSuggestingText")]
    [JsonSubtypes.KnownSubType(typeof(MultiselectSuggestingTextFieldTypeSpec), "multiselectSuggestingText")]
    [JsonSubtypes.KnownSubType(typeof(DependentMultiselectSuggestingTextFieldTypeSpec), "dependentMultiselectSuggestingText")]
    [JsonSubtypes.KnownSubType(typeof(AgeFieldTypeSpec), "age")]
    [JsonSubtypes.KnownSubType(typeof(MeasurementFieldTypeSpec), "measurement")]
    [JsonSubtypes.KnownSubType(typeof(RichTextFieldTypeSpec), "richText")]
    public interface IFieldTypeSpec
    {
        // Name and Copyable have setters, unlike Type, so they can be changed after the object is
        // built.
        string Name { get; set; }

        bool Copyable { get; set; }
        
        // The class is chosen by the JSON discriminator, and this read-only property reports the
        // same kind as a FieldTypeType value.
        FieldTypeType Type { get; }
    }
}

/*
 * Defines the contract every form field spec meets and tells Newtonsoft.Json how to build the
 * right concrete class from JSON. The JsonSubtypes converter reads each field object's "kind"
 * property and creates the class registered for that string, so every field in the JSON must carry
 * one of the listed kind values. On top of the shared field and identity members, each field adds
 * a default blocking mode and a collection of conditional mode rules.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;

// Each kind string must be unique and must match the value written in the JSON; for example,
// {"kind":"dependentChoice"} yields a DependentChoiceFormFieldSpec. A kind not listed here has no
// class to map to, so a new field type needs its own line here.
[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(AddressFormFieldSpec), "address")]
[JsonSubtypes.KnownSubType(typeof(BooleanFormFieldSpec), "boolean")]
[JsonSubtypes.KnownSubType(typeof(ChoiceFormFieldSpec), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateFormFieldSpec), "date")]
[JsonSubtypes.KnownSubType(typeof(DependentMultiselectChoiceFormFieldSpec), "dependentMultiselectChoice")]
[JsonSubtypes.KnownSubType(typeof(DependentChoiceFormFieldSpec), "dependentChoice")]
[JsonSubtypes.KnownSubType(typeof(IntegerFormFieldSpec), "integer")]
[JsonSubtypes.KnownSubType(typeof(LocationFormFieldSpec), "location")]
[JsonSubtypes.KnownSubType(typeof(MultiselectChoiceFormFieldSpec), "multiselectChoice")]
[JsonSubtypes.KnownSubType(typeof(PhotosFormFieldSpec), "photos")]
[JsonSubtypes.KnownSubType(typeof(RealFormFieldSpec), "real")]
[JsonSubtypes.KnownSubType(typeof(SignatureFormFieldSpec), "signature")]
[JsonSubtypes.KnownSubType(typeof(TextFormFieldSpec), "text")]
[JsonSubtypes.KnownSubType(typeof(TimeFormFieldSpec), "time")]
[JsonSubtypes.KnownSubType(typeof(TimestampFormFieldSpec), "timestamp")]
[JsonSubtypes.KnownSubType(typeof(YearMonthFormFieldSpec), "yearMonth")]
[JsonSubtypes.KnownSubType(typeof(RecordFormFieldSpec), "record")]
[JsonSubtypes.KnownSubType(typeof(ListFormFieldSpec), "list")]
[JsonSubtypes.KnownSubType(typeof(ListItemChoiceFormFieldSpec), "listItemChoice")]
[JsonSubtypes.KnownSubType(typeof(MultiselectListItemChoiceFormFieldSpec), "multiselectListItemChoice")]
[JsonSubtypes.KnownSubType(typeof(MultiselectTextFormFieldSpec), "multiselectText")]
[JsonSubtypes.KnownSubType(typeof(SuggestingTextFormFieldSpec), "suggestingText")]
[JsonSubtypes.KnownSubType(typeof(DependentSuggestingTextFormFieldSpec), "dependentSuggestingText")]
[JsonSubtypes.KnownSubType(typeof(MultiselectSuggestingTextFormFieldSpec), "multiselectSuggestingText")]
[JsonSubtypes.KnownSubType(typeof(DependentMultiselectSuggestingTextFormFieldSpec), "dependentMultiselectSuggestingText")]
[JsonSubtypes.KnownSubType(typeof(AgeFormFieldSpec), "age")]
[JsonSubtypes.KnownSubType(typeof(MeasurementFormFieldSpec), "measurement")]
[JsonSubtypes.KnownSubType(typeof(RichTextFormFieldSpec), "richText")]
public interface IFormFieldSpec : IFieldSpec, IIdentifiableSpec {
    // This is get-only on the interface, so code typed as IFormFieldSpec cannot replace the
    // collection.
    ICollection<DynamicFormModeConditionSpec> DynamicFormMode { get; }
    BlockingFormMode DefaultFormMode { get; }
}

/*
 * Defines the shared contract for one form field and how its JSON is turned into a concrete class.
 * The JsonSubtypes converter reads the "kind" property and picks the class paired with that string
 * in the KnownSubType list, such as "text" giving TextFormFieldSpec or "list" giving
 * ListFormFieldSpec. A new field class is only chosen from JSON through this mapping once it has
 * its own entry here with a unique kind string. Besides what IFieldSpec and IIdentifiableSpec
 * require, each field exposes its conditional modes and a default mode.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;

using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// Base class for 'single' field in a form. Referred to simply as 'field'.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[KnownSubType(typeof(AddressFormFieldSpec), "address")]
[KnownSubType(typeof(BooleanFormFieldSpec), "boolean")]
[KnownSubType(typeof(ChoiceFormFieldSpec), "choice")]
[KnownSubType(typeof(DateFormFieldSpec), "date")]
[KnownSubType(typeof(DependentMultiselectChoiceFormFieldSpec), "dependentMultiselectChoice")]
[KnownSubType(typeof(DependentChoiceFormFieldSpec), "dependentChoice")]
[KnownSubType(typeof(IntegerFormFieldSpec), "integer")]
[KnownSubType(typeof(LocationFormFieldSpec), "location")]
[KnownSubType(typeof(MultiselectChoiceFormFieldSpec), "multiselectChoice")]
[KnownSubType(typeof(PhotosFormFieldSpec), "photos")]
[KnownSubType(typeof(RealFormFieldSpec), "real")]
[KnownSubType(typeof(SignatureFormFieldSpec), "signature")]
[KnownSubType(typeof(TextFormFieldSpec), "text")]
[KnownSubType(typeof(TimeFormFieldSpec), "time")]
[KnownSubType(typeof(TimestampFormFieldSpec), "timestamp")]
[KnownSubType(typeof(YearMonthFormFieldSpec), "yearMonth")]
[KnownSubType(typeof(RecordFormFieldSpec), "record")]
[KnownSubType(typeof(ListFormFieldSpec), "list")]
[KnownSubType(typeof(ListItemChoiceFormFieldSpec), "listItemChoice")]
[KnownSubType(typeof(MultiselectListItemChoiceFormFieldSpec), "multiselectListItemChoice")]
[KnownSubType(typeof(MultiselectTextFormFieldSpec), "multiselectText")]
[KnownSubType(typeof(SuggestingTextFormFieldSpec), "suggestingText")]
[KnownSubType(typeof(DependentSuggestingTextFormFieldSpec), "dependentSuggestingText")]
[KnownSubType(typeof(MultiselectSuggestingTextFormFieldSpec), "multiselectSuggestingText")]
[KnownSubType(typeof(DependentMultiselectSuggestingTextFormFieldSpec), "dependentMultiselectSuggestingText")]
[KnownSubType(typeof(AgeFormFieldSpec), "age")]
[KnownSubType(typeof(MeasurementFormFieldSpec), "measurement")]
public interface IFormFieldSpec : IFieldSpec, IIdentifiableSpec
{
    // Conditional mode entries for the field. The property is get-only, so callers can add or
    // remove items through ICollection but cannot replace the collection itself.
    ICollection<DynamicFormModeConditionSpec> DynamicFormMode { get; }

    // Mode applied by default, typed as BlockingFormMode rather than the FormMode enum declared
    // nearby.
    BlockingFormMode DefaultFormMode { get; }
}

/*
 * The internal contracts of the field kinds (choice, multiselect choice, suggesting text and their
 * dependent forms, list item choices, ranges): each joins its public contract with the internal
 * primitive field of its value, so that validators, conditions and behaviours can reach both.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalCodeField : ICodeField, IInternalPrimitiveField;

public interface IInternalChoiceField : IChoiceField, IInternalCodeField, IInternalPrimitiveField<Code?>;

public interface IInternalMultiselectChoiceField
    : IMultiselectChoiceField, IInternalCodeField, IInternalPrimitiveField<ICollection<Code>?>;

public interface IInternalDependentChoiceField
    : IDependentChoiceField, IInternalChoiceField, IInternalDynamicFilteredChoiceField;

public interface IInternalDependentMultiselectChoiceField
    : IDependentMultiselectChoiceField, IInternalMultiselectChoiceField, IInternalDynamicFilteredChoiceField;

public interface IInternalDependentSuggestingTextField
    : IDependentSuggestingTextField, IInternalDynamicFilteredChoiceField, IInternalPrimitiveField<string?>;

public interface IInternalDependentMultiselectSuggestingTextField
    : IDependentMultiselectSuggestingTextField, IInternalDynamicFilteredChoiceField, IInternalPrimitiveField<ICollection<string>?>;

public interface IInternalListItemChoiceField
    : IListItemChoiceField, IInternalListItemChoiceFieldShared, IInternalPrimitiveField<string?>;

public interface IInternalMultiselectListItemChoiceField
    : IMultiselectListItemChoiceField, IInternalListItemChoiceFieldShared, IInternalPrimitiveField<ICollection<string>?>;

public interface IInternalRangeField : IRangeField, IInternalPrimitiveField<IRangeValue?>;

public interface IInternalAgeField : IAgeField, IInternalRangeField;

public interface IInternalHeightMeasurementField : IHeightMeasurementField, IInternalRangeField;

public interface IInternalWeightMeasurementField : IWeightMeasurementField, IInternalRangeField;

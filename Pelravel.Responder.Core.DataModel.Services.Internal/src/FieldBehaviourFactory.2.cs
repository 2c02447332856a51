/*
 * Builds the validation, calculation, mode and list behaviours for a form field from its
 * configuration specs. CreateFieldValidationBehaviour puts validators in a fixed order: the two
 * standard validators, then one validator picked from the field type spec, then the custom
 * validators passed in (a list shaped like the one CreateCustomFieldValidators returns). Dependent
 * choice type specs get no validator from the type-based switch; the dependent-field switch covers
 * them instead, so the two switches must be changed together. The injected culture service,
 * predicate factory, expression evaluator and time provider are handed to the behaviours and
 * validators created here.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form;

/// <summary>
/// Holds no per-field state, so one instance can build behaviours for any number of fields; each
/// call returns new objects.
/// </summary>
public class FieldBehaviourFactory : IFieldBehaviourFactory
{
    /// <summary>
    /// Given to spec-rule and dependent validators and to dynamic mode behaviours, which evaluate
    /// configured conditions with it.
    /// </summary>
    private readonly IPredicateFactory _predicateFactory;

    /// <summary>
    /// Used only by CreateCalculationBehaviour.
    /// </summary>
    private readonly ICalculationFactory _calculationFactory;

    /// <summary>
    /// Needed only by the two dependent choice validators.
    /// </summary>
    private readonly IExpressionEvaluator _expressionEvaluator;

    private readonly ICultureService _cultureService;

    /// <summary>
    /// Given only to the date, timestamp, time and year-month validators.
    /// </summary>
    private readonly ITimeProvider _timeProvider;

    public FieldBehaviourFactory(
        IPredicateFactory predicateFactory,
        ICalculationFactory calculationFactory,
        IExpressionEvaluator expressionEvaluator,
        ICultureService cultureService,
        ITimeProvider timeProvider)
    {
        _predicateFactory = predicateFactory;
        _calculationFactory = calculationFactory;
        _expressionEvaluator = expressionEvaluator;
        _cultureService = cultureService;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// With a null fieldType, or a type with no matching validator, the result holds only the
    /// standard and custom validators. A null customValidators list is skipped rather than added.
    /// </summary>
    public IValidationBehaviour CreateFieldValidationBehaviour(List<IValidator> customValidators, IFieldTypeSpec? fieldType = null)
    {
        // Starts from a new mutable list, so later Add and AddRange calls never touch a shared
        // list.
        var validators = CreateStandardFieldValidators();

        if (fieldType != null)
        {
            var fieldTypeValidator = CreateFieldTypeRulesValidator(fieldType);

            if (fieldTypeValidator != null)
            {
                validators.Add(fieldTypeValidator);
            }
        }

        if (customValidators != null)
        {
            validators.AddRange(customValidators);
        }

        return new FieldValidationBehaviour(validators);
    }

    /// <summary>
    /// Required-incomplete comes before attached-incomplete; every field validation behaviour
    /// starts with these two.
    /// </summary>
    private List<IValidator> CreateStandardFieldValidators()
    {
        return
        [
            // required incomplete
            new RequiredIncompleteValidator(_cultureService),
            // attached incomplete
            new AttachedValidator(_cultureService)
        ];
    }

    /// <summary>
    /// Builds the validators for each list item from the list spec's item validation rules; the
    /// list holds at most one validator.
    /// </summary>
    public List<IValidator> CreateCustomListItemValidators(IListFieldSpec fieldSpec)
    {
        var validators = new List<IValidator>();

        var customSpecValidator = CreateCustomSpecRulesValidator(fieldSpec.ItemValidation);

        if (customSpecValidator != null)
        {
            validators.Add(customSpecValidator);
        }

        return validators;
    }

    /// <summary>
    /// The spec-rules validator, when present, is always first, followed by the dependent-field
    /// validator. The dependent validator is null unless the field spec and type spec form one of
    /// the dependent choice pairs.
    /// </summary>
    public List<IValidator> CreateCustomFieldValidators(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null)
    {
        var specValidator = CreateCustomSpecRulesValidator(fieldSpec);
        var dependentFieldValidator = CreateCustomDependentFieldValidator(fieldSpec, typeSpec);

        var validators = new List<IValidator>();

        if (specValidator != null)
        {
            validators.Add(specValidator);
        }

        if (dependentFieldValidator != null)
        {
            validators.Add(dependentFieldValidator);
        }

        return validators;
    }

    public IValidator? CreateCustomSpecRulesValidator(IFieldSpec fieldSpec)
    {
        return CreateCustomSpecRulesValidator(fieldSpec.Validation);
    }

    /// <summary>
    /// The rules are turned into conditions using the culture service, and the predicate factory
    /// goes to the validator so it can evaluate them.
    /// </summary>
    public IValidator? CreateCustomSpecRulesValidator(ICollection<ValidationRule>? validationRules)
    {
        var validationRuleConditions = validationRules.CreateValidationConditions(_cultureService);

        return new SpecRulesValidator(_cultureService, _predicateFactory, validationRuleConditions);
    }

    /// <summary>
    /// A case matches only when both the field spec and the type spec have the right kind. A
    /// dependent field spec paired with a null or mismatched type spec falls to the default and
    /// yields null.
    /// </summary>
    public IValidator? CreateCustomDependentFieldValidator(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec)
    {
        IValidator? validator;

        switch (fieldSpec)
        {
            case IDependentMultiselectChoiceFieldSpec fieldSpecDependentMultiselectChoice
                when typeSpec is IDependentMultiselectChoiceFieldTypeSpec typeSpecDependentMultiselectChoice:
                validator = new DependentMultiselectChoiceValidator(_cultureService, _predicateFactory,
                    typeSpecDependentMultiselectChoice, fieldSpecDependentMultiselectChoice, _expressionEvaluator);
                break;
            // DependentChoiceFieldSpec must be last so that DependentSuggestingTextFieldSpec and DependentMultiselectChoiceFieldSpec
            // are properly handled first; DependentSuggestingTextFieldSpec is handled below in CreateFieldTypeRulesValidator since
            // it is not a proper IDependentChoiceFieldSpec and not a proper IDependentChoiceFieldTypeSpec
            case IDependentFieldSpec fieldSpecDependentChoice
                when typeSpec is IDependentChoiceFieldTypeSpec typeSpecDependentChoice:
                validator = new DependentChoiceValidator(_cultureService, _predicateFactory,
                    typeSpecDependentChoice, fieldSpecDependentChoice, _expressionEvaluator);
                break;
            default:
                validator = null;
                break;
        }

        return validator;
    }

    /// <summary>
    /// C# takes the first matching case. If one listed interface extends another listed further
    /// down, the upper case wins, so more specific type specs must stay above the general ones.
    /// Returning null means no type-based validator is added.
    /// </summary>
    public IValidator? CreateFieldTypeRulesValidator(IFieldTypeSpec typeSpec)
    {
        switch (typeSpec)
        {
            case IDependentMultiselectChoiceFieldTypeSpec:
            case IDependentChoiceFieldTypeSpec:
                // DependentChoiceFieldSpec and DependentMultiselectChoiceFieldSpec handled in CreateCustomDependentFieldValidator
                return null;
            // The date, timestamp, time and year-month validators receive the time provider,
            // presumably because they compare values with the current time.
            case IDateFieldTypeSpec fieldTypeDate:
                return new DateValidator(_cultureService, fieldTypeDate, _timeProvider);
            case IIntegerFieldTypeSpec fieldTypeInteger:
                return new IntegerValidator(_cultureService, fieldTypeInteger);
            case IPhotosFieldTypeSpec fieldTypePhotos:
                return new PhotoValidator(_cultureService, fieldTypePhotos);
            case IRealFieldTypeSpec fieldTypeReal:
                return new RealValidator(_cultureService, fieldTypeReal);
            case ITimestampFieldTypeSpec fieldTypeTimestamp:
                return new TimestampValidator(_cultureService, fieldTypeTimestamp, _timeProvider);
            case ITimeFieldTypeSpec fieldTypeTime:
                return new TimeValidator(_cultureService, fieldTypeTime, _timeProvider);
            case IYearMonthFieldTypeSpec fieldTypeYearMonth:
                return new YearMonthValidator(_cultureService, fieldTypeYearMonth, _timeProvider);
            case IMultiselectTextFieldTypeSpec fieldTypeMultiselectText:
                return new MultiselectTextValidator(_cultureService, fieldTypeMultiselectText);
            case ITextFieldTypeSpec fieldTypeText:
                return new TextValidator(_cultureService, fieldTypeText);
            // The generic argument names the field class the validator works with, so dependent
            // and plain suggesting-text types share one validator class.
            case IDependentMultiselectSuggestingTextFieldTypeSpec fieldTypeDependentMultiselectSuggestingText:
                return new MultiselectSuggestingTextValidator<DependentMultiselectSuggestingTextField>(_cultureService,
                    fieldTypeDependentMultiselectSuggestingText);
            case IMultiselectSuggestingTextFieldTypeSpec fieldTypeMultiselectSuggestingText:
                return new MultiselectSuggestingTextValidator<MultiselectSuggestingTextField>(_cultureService,
                    fieldTypeMultiselectSuggestingText);
            case IDependentSuggestingTextFieldTypeSpec fieldTypeDependentSuggestingText:
                return new SuggestingTextValidator<DependentSuggestingTextField>(_cultureService,
                    fieldTypeDependentSuggestingText);
            case ISuggestingTextFieldTypeSpec fieldTypeSuggestingText:
                return new SuggestingTextValidator<SuggestingTextField>(_cultureService, fieldTypeSuggestingText);
            case IMultiselectChoiceFieldTypeSpec fieldTypeMultiselectChoice:
                return new MultiselectChoiceValidator(_cultureService, fieldTypeMultiselectChoice);
            // DependentMultiselectChoiceField handled in CreateCustomDependentFieldValidator
            case IMultiselectListItemChoiceFieldTypeSpec:
                return new MultiselectListItemChoiceValidator(_cultureService);
            // DependentChoiceField handled in CreateCustomDependentFieldValidator
            case ISimpleListItemChoiceFieldTypeSpec:
                return new ListItemChoiceValidator(_cultureService);
            case IAgeFieldTypeSpec fieldTypeAge:
                return new AgeValidator(_cultureService, fieldTypeAge);
            // The validator depends on the measurement variant: height, then weight. Any other
            // variant gets no validator.
            case IMeasurementFieldTypeSpec fieldTypeMeasurement:
                if (fieldTypeMeasurement.Variant.IsHeightVariant())
                {
                    return new HeightMeasurementValidator(_cultureService, fieldTypeMeasurement);
                }

                if (fieldTypeMeasurement.Variant.IsWeightVariant())
                {
                    return new WeightMeasurementValidator(_cultureService, fieldTypeMeasurement);
                }

                return null;
            // Unlisted type specs, composites among them, get no type-based validator.
            default:
                return null;
        }
    }

    /// <summary>
    /// An address field with an explicit calculated value uses that value. An address field without
    /// one is calculated only when its type's proximity is HERE. Other primitive fields use their
    /// own calculated value, and fields of any other kind get no calculation.
    /// </summary>
    public ICalculationBehaviour? CreateCalculationBehaviour(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null)
    {
        ICalculatedValueSpec? calculatedValueSpec;

        switch (fieldSpec)
        {
            // The cast requires address specs to also be primitive specs; a spec that isn't would
            // throw InvalidCastException here.
            case IAddressFieldSpec fieldSpecAddress when ((IPrimitiveFieldSpec)fieldSpecAddress).CalculatedValue != null:
                calculatedValueSpec = ((IPrimitiveFieldSpec)fieldSpec).CalculatedValue;
                break;
            // This case is reached only when the address's CalculatedValue is null. Both address
            // cases must stay above the primitive case. Otherwise an address without a calculated
            // value would take the primitive branch and return null before the HERE proximity is
            // checked.
            case IAddressFieldSpec:
                if (typeSpec is IAddressFieldTypeSpec typeSpecAddress && typeSpecAddress.Proximity == AddressFieldTypeProximity.HERE)
                {
                    // Built by the calculation factory without any calculated-value spec.
                    return _calculationFactory.CreateHereAddressCalculationBehaviour();
                }

                // An address with no calculated value and a null type spec, a non-address type
                // spec or a non-HERE proximity gets no calculation.
                return null;
            case IPrimitiveFieldSpec fieldSpecPrimitive:
                calculatedValueSpec = fieldSpecPrimitive.CalculatedValue;

                if (calculatedValueSpec == null)
                {
                    return null;
                }

                break;
            default:
                return null;
        }

        // Reached only with a non-null calculatedValueSpec, because both paths that set it return
        // early or check it first.
        return _calculationFactory.CreateCalculationBehaviour(calculatedValueSpec);
    }

    public IModeBehaviour CreateModeBehaviour(IFieldSpec fieldSpec)
    {
        return CreateModeBehaviour(fieldSpec.DefaultMode, fieldSpec.DynamicMode);
    }

    public IModeBehaviour CreateListItemModeBehaviour(IListFieldSpec listFieldSpec)
    {
        return CreateListItemModeBehaviour(listFieldSpec.DefaultItemMode, listFieldSpec.DynamicItemMode);
    }

    /// <summary>
    /// A dynamic behaviour is built only when the first condition exists and is not null. A null
    /// collection, an empty one, or one whose first element is null all fall back to a static mode
    /// taken from the default mode. For example, with [cond1] the result is dynamic, and with [] it
    /// is static.
    /// </summary>
    private IModeBehaviour CreateModeBehaviour(Configuration.Models.Agency.Forms.Body.Mode.BlockingFormMode defaultMode,
        ICollection<Configuration.Models.Agency.Forms.Body.Mode.DynamicFormModeConditionSpec>? dynamicFormCodeConditionSpecs = null)
    {
        if (dynamicFormCodeConditionSpecs?.FirstOrDefault() != null)
        {
            return ModeBehaviour.New(_predicateFactory, defaultMode, dynamicFormCodeConditionSpecs);
        }

        return new StaticModeBehaviour(defaultMode.ToFieldMode());
    }

    /// <summary>
    /// Same selection rule as the field-level overload, using the list item's default mode and its
    /// dynamic item mode conditions.
    /// </summary>
    private IModeBehaviour CreateListItemModeBehaviour(Configuration.Models.Agency.Forms.Body.Mode.BlockingListItemMode defaultMode,
        ICollection<Configuration.Models.Agency.Forms.Body.Mode.DynamicListItemModeConditionSpec>? dynamicFormCodeConditionSpecs = null)
    {
        if (dynamicFormCodeConditionSpecs?.FirstOrDefault() != null)
        {
            return ModeBehaviour.New(_predicateFactory, defaultMode, dynamicFormCodeConditionSpecs);
        }

        return new StaticModeBehaviour(defaultMode.ToFieldMode());
    }

    /// <summary>
    /// Returns null for any list spec that is not also an IFormFieldSpec, so no at-least-one-item
    /// behaviour is added to such lists.
    /// </summary>
    public IBehaviour<IInternalListField>? CreateListAtLeastOneItemBehaviour(IListFieldSpec fieldSpec)
    {
        // only add to form-hosted lists
        return fieldSpec is not IFormFieldSpec ? null : new AtLeastOneListItemBehaviour();
    }
}

/*
 * Assembles the behaviour objects attached to form fields from their configuration specs:
 * validation pipelines, calculated values, edit modes and list-item rules. Validation is put
 * together in layers: a fixed pair of standard validators, then validators chosen by the field's
 * type spec, then custom validators built from the spec's own rules and dependent-choice settings.
 * Calculations come from the calculation factory, and an address field whose type spec asks for
 * the current location gets the dedicated current-address calculation. Mode behaviour is static
 * unless dynamic conditions are configured, in which case it is driven by predicates. The injected
 * services are stored once and handed to every behaviour that needs them.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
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
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form
{
    /// <summary>
    /// Holds no per-field state, so one instance can build behaviours for any number of fields, and
    /// every call returns newly created objects.
    /// </summary>
    public class FieldBehaviourFactory : IFieldBehaviourFactory
    {
        /// <summary>
        /// The predicate factory is shared by the spec-rule validator, both dependent-choice
        /// validators and condition-driven mode behaviours, so all of them evaluate conditions the
        /// same way.
        /// </summary>
        private readonly IPredicateFactory _predicateFactory;
        private readonly ICalculationFactory _calculationFactory;
        private readonly IExpressionEvaluator _expressionEvaluator;
        private readonly ICultureService _cultureService;
        /// <summary>
        /// The time provider is passed only to the date, timestamp, time and year-month validators.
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
        /// The validator order is fixed: required/incomplete and attached first, then the
        /// type-specific validators, then the caller's custom validators. A null customValidators
        /// list or an unmatched type spec just leaves out that layer.
        /// </summary>
        public IValidationBehaviour CreateFieldValidationBehaviour(List<IValidator> customValidators, IFieldTypeSpec? fieldType = null)
        {
            // A fresh list is built on every call, so the AddRange calls below never change a list
            // shared with another field.
            var standardValidators = CreateStandardFieldValidators();

            if (fieldType != null)
            {
                // Returns null when the type spec matches no known case, for example a measurement
                // spec whose variant is neither height nor weight.
                var fieldTypeValidators = CreateFieldTypeRulesValidators(fieldType);
                if (fieldTypeValidators != null)
                    standardValidators.AddRange(fieldTypeValidators);
            }

            if (customValidators != null)
                standardValidators.AddRange(customValidators);

            // The combined list is handed over whole, so changing the order above changes the
            // order in which the validators are stored.
            return new FieldValidationBehaviour(standardValidators);
        }

        /// <summary>
        /// These two validators are added for every field, whatever its type or spec.
        /// </summary>
        private List<IValidator> CreateStandardFieldValidators()
        {
            return
            [
                new RequiredIncompleteValidator(_cultureService),
                new AttachedValidator(_cultureService)
            ];
        }

        /// <summary>
        /// Item validators are built from the list spec's ItemValidation rules rather than its
        /// Validation rules. Dependent-choice validators are never added here.
        /// </summary>
        public List<IValidator> CreateCustomListItemValidators(IListFieldSpec fieldSpec)
        {
            var customValidators = new List<IValidator>();

            // The returned list is added to only when this call gives a validator, so callers
            // always get a list, never null.
            var customSpecRulesValidator = CreateCustomSpecRulesValidator(fieldSpec.ItemValidation);
            if (customSpecRulesValidator != null)
                customValidators.Add(customSpecRulesValidator);

            return customValidators;
        }

        /// <summary>
        /// The result holds at most two validators: the spec-rules validator first and the
        /// dependent-choice validator second, each only when it was created.
        /// </summary>
        public List<IValidator> CreateCustomFieldValidators(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null)
        {
            var customSpecRulesValidator = CreateCustomSpecRulesValidator(fieldSpec);
            // Returns null unless the field spec and the type spec both match the same dependent
            // pair, so typeSpec must be passed for a dependent validator to appear.
            var customDependentFieldValidator = CreateCustomDependentFieldValidator(fieldSpec, typeSpec);

            var customValidators = new List<IValidator>();

            if (customSpecRulesValidator != null)
                customValidators.Add(customSpecRulesValidator);

            if (customDependentFieldValidator != null)
                customValidators.Add(customDependentFieldValidator);

            return customValidators;
        }

        public IValidator? CreateCustomSpecRulesValidator(IFieldSpec fieldSpec) => 
            CreateCustomSpecRulesValidator(fieldSpec.Validation);

        /// <summary>
        /// The rules are turned into conditions once, when the validator is created, and the
        /// culture service goes both into that conversion and into the validator.
        /// </summary>
        public IValidator? CreateCustomSpecRulesValidator(ICollection<ValidationRule> validationRules)
        {
            var rulesConditions = validationRules.CreateValidationConditions(_cultureService);
            
            return new SpecRulesValidator(_cultureService, _predicateFactory, rulesConditions);
        }

        /// <summary>
        /// The multiselect pair is tested first, so when a spec pair fits both branches the
        /// multiselect validator is chosen. Example: a dependent field spec with a plain choice
        /// type spec that is not a dependent choice type spec matches neither branch and gives
        /// null.
        /// </summary>
        public IValidator? CreateCustomDependentFieldValidator(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec)
        {
            IValidator? customDependentFieldValidator = null;

            if (fieldSpec is IDependentMultiselectChoiceFieldSpec dependentMultiselectChoiceFieldSpec
                && typeSpec is IDependentMultiselectChoiceFieldTypeSpec dependentMultiselectChoiceFieldTypeSpec)
            {
                customDependentFieldValidator = new DependentMultiselectChoiceValidator(_cultureService,
                    _predicateFactory, dependentMultiselectChoiceFieldTypeSpec,
                    dependentMultiselectChoiceFieldSpec, _expressionEvaluator);
            }
            else if (fieldSpec is IDependentFieldSpec dependentFieldSpec
                     && typeSpec is IDependentChoiceFieldTypeSpec dependentChoiceFieldTypeSpec)
            {
                customDependentFieldValidator = new DependentChoiceValidator(_cultureService, _predicateFactory,
                    dependentChoiceFieldTypeSpec,
                    dependentFieldSpec, _expressionEvaluator);
            }

            return customDependentFieldValidator;
        }

        /// <summary>
        /// Create validators based on <see cref="IFieldTypeSpec"/>.
        /// </summary>
        /// <param name="typeSpec">The <see cref="IFieldTypeSpec"/> for which to create validators.</param>
        /// <returns>The created validators.</returns>
        public IEnumerable<IValidator>? CreateFieldTypeRulesValidators(IFieldTypeSpec typeSpec) =>
            typeSpec switch
            {
                IMultiselectChoiceFieldTypeSpec multiselectChoiceFieldTypeSpec => [
                    new MultiselectChoiceValidator(_cultureService, multiselectChoiceFieldTypeSpec),
                    new CodeRestrictionValidator(_cultureService)
                ],
                IChoiceFieldTypeSpec => [new CodeRestrictionValidator(_cultureService)],
                IDateFieldTypeSpec dateFieldTypeSpec => [new DateValidator(_cultureService, dateFieldTypeSpec, _timeProvider)],
                IIntegerFieldTypeSpec integerFieldTypeSpec => [new IntegerValidator(_cultureService, integerFieldTypeSpec)],
                IPhotosFieldTypeSpec photosFieldTypeSpec => [new PhotoValidator(_cultureService, photosFieldTypeSpec)],
                IRealFieldTypeSpec realFieldTypeSpec => [new RealValidator(_cultureService, realFieldTypeSpec)],
                ITimestampFieldTypeSpec timestampFieldTypeSpec => [new TimestampValidator(_cultureService, timestampFieldTypeSpec, _timeProvider)],
                ITimeFieldTypeSpec timeFieldTypeSpec => [new TimeValidator(_cultureService, timeFieldTypeSpec, _timeProvider)],
                IYearMonthFieldTypeSpec yearMonthFieldTypeSpec => [new YearMonthValidator(_cultureService, yearMonthFieldTypeSpec, _timeProvider)],
                IMultiselectTextFieldTypeSpec multiselectTextFieldTypeSpec => [new MultiselectTextValidator(_cultureService, multiselectTextFieldTypeSpec)],
                ITextFieldTypeSpec textFieldTypeSpec => [new TextValidator(_cultureService, textFieldTypeSpec)],
                IDependentMultiselectSuggestingTextFieldTypeSpec dependentMultiselectSuggestingTextFieldTypeSpec =>
                    [
                        new MultiselectSuggestingTextValidator<DependentMultiselectSuggestingTextField>(_cultureService, dependentMultiselectSuggestingTextFieldTypeSpec)
                    ],
                IMultiselectSuggestingTextFieldTypeSpec multiselectSuggestingTextFieldTypeSpec => [new MultiselectSuggestingTextValidator<MultiselectSuggestingTextField>(_cultureService, multiselectSuggestingTextFieldTypeSpec)],
                IDependentSuggestingTextFieldTypeSpec dependentSuggestingTextFieldTypeSpec =>
                    [
                        new SuggestingTextValidator<DependentSuggestingTextField>(_cultureService,
                            dependentSuggestingTextFieldTypeSpec)
                    ],
                ISuggestingTextFieldTypeSpec suggestingTextFieldTypeSpec => [new SuggestingTextValidator<SuggestingTextField>(_cultureService, suggestingTextFieldTypeSpec)],
                IMultiselectListItemChoiceFieldTypeSpec => [new MultiselectListItemChoiceValidator(_cultureService)],
                ISimpleListItemChoiceFieldTypeSpec => [new ListItemChoiceValidator(_cultureService)],
                IAgeFieldTypeSpec ageFieldTypeSpec => [new AgeValidator(_cultureService, ageFieldTypeSpec)],
                IMeasurementFieldTypeSpec measurementFieldTypeSpec when measurementFieldTypeSpec.Variant.IsHeightVariant() =>
                    [new HeightMeasurementValidator(_cultureService, measurementFieldTypeSpec)],
                IMeasurementFieldTypeSpec measurementFieldTypeSpec when measurementFieldTypeSpec.Variant.IsWeightVariant() =>
                    [new WeightMeasurementValidator(_cultureService, measurementFieldTypeSpec)],
                _ => null
            };

        /// <summary>
        /// The arms are tried in order. An address spec with its own calculated value uses that
        /// value even when its type spec has Here proximity. Without one, Here proximity selects
        /// the current-address calculation. Any other primitive spec with a calculated value is
        /// next, and everything else gets null, meaning no calculation.
        /// </summary>
        public ICalculationBehaviour? CreateCalculationBehaviour(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null)
        {
            return fieldSpec switch
            {
                IAddressFieldSpec { CalculatedValue: { } calculatedValues } =>
                    _calculationFactory.CreateCalculationBehaviour(calculatedValues),

                IAddressFieldSpec when typeSpec is IAddressFieldTypeSpec
                {
                    // Only the Here proximity selects the current-address calculation. Any other
                    // proximity falls through to the later arms.
                    Proximity: AddressFieldTypeProximity.Here
                } => _calculationFactory.CreateHereAddressCalculationBehaviour(),

                IPrimitiveFieldSpec { CalculatedValue: { } calculateValue } =>
                    _calculationFactory.CreateCalculationBehaviour(calculateValue),

                _ => null
            };
        }

        /// <summary>
        /// Field modes come from the spec's default mode plus its optional dynamic conditions.
        /// </summary>
        public IModeBehaviour CreateModeBehaviour(IFieldSpec fieldSpec) =>
            CreateModeBehaviour(fieldSpec.DefaultMode, fieldSpec.DynamicMode);

        /// <summary>
        /// List items use their own default and dynamic item-mode settings, separate from the list
        /// field's own mode.
        /// </summary>
        public IModeBehaviour CreateListItemModeBehaviour(IListFieldSpec listFieldSpec) =>
            CreateListItemModeBehaviour(listFieldSpec.DefaultItemMode, listFieldSpec.DynamicItemMode);

        /// <summary>
        /// The dynamic path is taken only when the first element is non-null. A null or empty
        /// collection, or one whose first entry is null, gives a static behaviour built from the
        /// default mode alone.
        /// </summary>
        private IModeBehaviour CreateModeBehaviour(BlockingFormMode defaultMode,
            ICollection<DynamicFormModeConditionSpec>? dynamicFormCodeConditionSpecs = null)
        {
            // DynamicModeConditionSpecs can be null
            if (dynamicFormCodeConditionSpecs?.FirstOrDefault() is not null)
                return ModeBehaviour.New(_predicateFactory, defaultMode, dynamicFormCodeConditionSpecs);

            // Static behaviour fixes the field mode converted from the default and never
            // re-evaluates it.
            return new StaticModeBehaviour(defaultMode.ToFieldMode());
        }

        /// <summary>
        /// Follows the same rule as the field version: a null or empty condition collection, or a
        /// null first entry, yields a fixed mode from defaultMode.ToFieldMode().
        /// </summary>
        private IModeBehaviour CreateListItemModeBehaviour(BlockingListItemMode defaultMode,
            ICollection<DynamicListItemModeConditionSpec>? dynamicFormCodeConditionSpecs = null)
        {
            // DynamicModeConditionSpecs can be null
            if (dynamicFormCodeConditionSpecs?.FirstOrDefault() is not null)
                return ModeBehaviour.New(_predicateFactory, defaultMode, dynamicFormCodeConditionSpecs);

            return new StaticModeBehaviour(defaultMode.ToFieldMode());
        }

        /// <summary>
        /// Only lists hosted in a form get the behaviour; search input and result lists get null.
        /// </summary>
        public IBehaviour<IInternalListField>? CreateListAtLeastOneItemBehaviour(IListFieldSpec fieldSpec)
        {
            return fieldSpec is not IFormFieldSpec ? null : new AtLeastOneListItemBehaviour();
        }

        /// <summary>
        /// Creates a behaviour that ensures a list field has at least one item.
        /// </summary>
        public IBehaviour<IInternalListField> CreateListAtLeastOneItemBehaviour()
        {
            // A new instance is returned for each call, so one list field's behaviour shares
            // nothing with another's.
            return new AtLeastOneListItemBehaviour();
        }
    }
}

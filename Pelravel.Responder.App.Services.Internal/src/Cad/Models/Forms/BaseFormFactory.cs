/*
 * Builds the configuration objects that describe each form field, so derived form factories get
 * each field from one protected call instead of setting every property themselves. Each helper
 * copies its name, label, bindings, mode and type limits into a new config. Text, number, date and
 * list helpers are pure object construction. The choice helpers also attach a code-table binding
 * that sorts by the display column, and they can take a restriction built by CreateAreaRestriction
 * or CreateAgencyRestriction. Those two, along with address proximity and the default area key,
 * read the active session, the active plans and the identity service through the shared form
 * context.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public abstract class BaseFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext)
{
    /// <summary>
    /// Shared form context. It is passed to CadHere address behaviours, and it is the source of the
    /// current session's coverage areas, the active plans and the unit's agency key.
    /// </summary>
    protected readonly ICadFormContextInternal _formContext = formContext;
    protected readonly IFieldContext _fieldContext = fieldContext;
    protected readonly IFieldFactory _fieldFactory = fieldContext.FieldFactory;

    protected TextFieldConfig CreateHiddenIdFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding)
    {
        // No entity binding is passed, and the field is fixed to View mode, so the user cannot
        // edit it.
        var fieldConfig = CreateTextFieldConfig(name, label, dataBinding, null, FormMode.ReadOnly);
        // Replaces the calculated-value behaviour that CreateTextFieldConfig leaves unset, so the
        // field's value comes from IdCalculationBehaviour rather than from user input.
        fieldConfig.CalculatedValueBehaviour = new IdCalculationBehaviour();
        return fieldConfig;
    }

    protected RealFieldConfig CreateRealFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding,
        FormMode formMode = FormMode.Optional)
    {
        // Only the name, label, binding and mode are set: no entity binding or field type spec is
        // attached to a real-number field.
        return new RealFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            StaticMode = formMode
        };
    }

    protected MeasurementFieldConfig CreateMeasurementFieldConfig(
        string name,
        string label,
        IRangePrimitiveBinding dataBinding,
        MeasurementFieldTypeVariant variant,
        IRangePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        int? minValue = null,
        int? maxValue = null)
    {
        // The variant and integer bounds go into the measurement type spec as given; null bounds
        // are passed through unchanged.
        return new MeasurementFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            FieldType = new MeasurementFieldTypeSpec
            {
                Variant = variant,
                MinValue = minValue,
                MaxValue = maxValue
            },
            StaticMode = formMode
        };
    }

    protected IntegerFieldConfig CreateIntegerFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding,
        ISimplePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        int? minValue = null,
        int? maxValue = null)
    {
        // minValue and maxValue are copied into the integer type spec unchanged, and either may
        // stay null.
        return new IntegerFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            StaticMode = formMode,
            FieldType = new IntegerFieldTypeSpec { MinValue = minValue, MaxValue = maxValue }
        };
    }

    protected AddressFieldConfig CreateAddressConfig(
        string name,
        string label,
        IAddressPrimitiveBinding dataBinding,
        IAddressPrimitiveBinding entityBinding = null,
        string cadAgencyKey = null,
        bool lookupBoundaries = false,
        FormMode formMode = FormMode.Optional,
        AddressFieldTypeProximity proximity = AddressFieldTypeProximity.Far,
        Func<IEnumerable<IInternalField>> cadJurisdictionManualFieldProvider = null)
    {
        // Boundary lookup and proximity go into the type spec, while the agency key and the
        // jurisdiction provider sit on the config itself.
        return new AddressFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            CadAgencyKey = cadAgencyKey,
            FieldType = new AddressFieldTypeSpec
            {
                Proximity = proximity,
                LookupBoundaries = lookupBoundaries
            },
            CalculatedValueBehaviour = proximity == AddressFieldTypeProximity.Here
                ? new CadHereAddressBehaviour(_formContext)
                : null,
            StaticMode = formMode,
            CadJurisdictionManualFieldProvider = cadJurisdictionManualFieldProvider
        };
    }

    protected string GetDefaultCadAreaKey()
    {
        // Returns a key only when the session covers exactly one area. For coverage ["North"] the
        // result is "North". For ["North", "South"], or for no areas, it is null. Single() cannot
        // throw here, because the count has already been checked.
        return _formContext.CadCurrentSession.Session.CoverageAreas.Count == 1
            ? _formContext.CadCurrentSession.Session.CoverageAreas.Single()
            : null;
    }

    protected DateFieldConfig CreateDateFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding,
        ISimplePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        string minValue = null,
        string maxValue = null)
    {
        // Date bounds are kept as strings and passed unparsed into the date type spec.
        return new DateFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            StaticMode = formMode,
            FieldType = new DateFieldTypeSpec
            {
                MinValue = minValue,
                MaxValue = maxValue
            }
        };
    }

    protected YearMonthFieldConfig CreateYearMonthFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding,
        ISimplePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        string minValue = null,
        string maxValue = null)
    {
        // Same shape as the date helper, but it builds a year-month spec, and the string bounds
        // are again passed through unparsed.
        return new YearMonthFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            StaticMode = formMode,
            FieldType = new YearMonthFieldTypeSpec
            {
                MinValue = minValue,
                MaxValue = maxValue
            }
        };
    }

    protected TextFieldConfig CreateTextFieldConfig(
        string name,
        string label,
        ISimplePrimitiveBinding dataBinding,
        ISimplePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        TextFieldTypeVariant variant = TextFieldTypeVariant.Sentence)
    {
        // The variant defaults to Text. Callers such as CreateHiddenIdFieldConfig change the
        // returned config after this call.
        return new TextFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = dataBinding,
            EntityBinding = entityBinding,
            StaticMode = formMode,
            FieldType = new TextFieldTypeSpec { Variant = variant }
        };
    }

    protected ChoiceFieldConfig CreateChoiceFieldConfig(
        string name,
        string label,
        string codeTable,
        ChoicePrimitiveBinding binding,
        ChoicePrimitiveBinding entityBinding = null,
        string defaultValue = null,
        FormMode formMode = FormMode.Optional,
        string primaryDisplay = "description",
        ChoiceRestrictionParam restrictionParam = null)
    {
        // The restriction param feeds two places. Its Restriction goes into the type spec, and its
        // RestrictBy goes into the code binding. With a null param, both are null.
        return new ChoiceFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = binding,
            EntityBinding = entityBinding,
            FieldType = new SimpleChoiceFieldTypeSpec
            {
                CodeTable = codeTable,
                Default = defaultValue,
                Restriction = restrictionParam?.Restriction
            },
            DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                new ChoiceFieldTypeCodeBinding
                {
                    PrimaryDisplay = primaryDisplay,
                    OrderBy = CreateOrderBy(primaryDisplay),
                    Default = "id",
                    Restriction = restrictionParam?.RestrictBy
                }),
            StaticMode = formMode
        };
    }

    protected MultiselectChoiceFieldConfig CreateMultiSelectChoiceFieldConfig(
        string name,
        string label,
        string codeTable,
        ChoicePrimitiveBinding binding,
        ChoicePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        string primaryDisplay = "description",
        ICollection<string> defaults = null,
        ChoiceRestrictionParam restrictionParam = null)
    {
        // Same layout as the single-choice helper, except that the type spec takes a collection of
        // default codes instead of one default value.
        return new MultiselectChoiceFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = binding,
            EntityBinding = entityBinding,
            FieldType = new MultiselectChoiceFieldTypeSpec
            {
                CodeTable = codeTable,
                Defaults = defaults,
                Restriction = restrictionParam?.Restriction
            },
            DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                new ChoiceFieldTypeCodeBinding
                {
                    PrimaryDisplay = primaryDisplay,
                    OrderBy = CreateOrderBy(primaryDisplay),
                    Default = "id",
                    Restriction = restrictionParam?.RestrictBy
                }),
            StaticMode = formMode
        };
    }

    protected DependentMultiselectChoiceFieldConfig CreateActivePlanDependentMultiSelectChoiceFieldConfig(
        string name,
        string label,
        string codeTable,
        ChoicePrimitiveBinding binding,
        IActivePlanDependentFilter activePlanFilter,
        ChoicePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        string primaryDisplay = "description",
        ICollection<string> defaults = null,
        ChoiceRestrictionParam restrictionParam = null
    )
    {

        // Multi-select config whose options also depend on the active plan. The filter is stored
        // as DependentFilter, and the code binding is built exactly as in the plain multi-select
        // helper.
        return new DependentMultiselectChoiceFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = binding,
            EntityBinding = entityBinding,
            FieldType = new DependentMultiselectChoiceFieldTypeSpec
            {
                CodeTable = codeTable,
                Defaults = defaults,
                Restriction = restrictionParam?.Restriction
            },
            DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                new ChoiceFieldTypeCodeBinding
                {
                    PrimaryDisplay = primaryDisplay,
                    OrderBy = CreateOrderBy(primaryDisplay),
                    Default = "id",
                    Restriction = restrictionParam?.RestrictBy
                }),
            StaticMode = formMode,
            DependentFilter = activePlanFilter,
        };
    }

    protected DependentChoiceFieldConfig CreateActivePlanDependentChoiceFieldConfig(
        string name,
        string label,
        string codeTable,
        ChoicePrimitiveBinding binding,
        IActivePlanDependentFilter activePlanFilter,
        ChoicePrimitiveBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        string primaryDisplay = "description",
        string defaultValue = null,
        ChoiceRestrictionParam restrictionParam = null)
    {
        // Single-choice counterpart of the dependent multi-select helper. It takes one default
        // value, and the active-plan filter goes on DependentFilter.
        return new DependentChoiceFieldConfig
        {
            Name = name,
            StaticLabel = label,
            DataBinding = binding,
            EntityBinding = entityBinding,
            FieldType = new DependentChoiceFieldTypeSpec
            {
                CodeTable = codeTable,
                Default = defaultValue,
                Restriction = restrictionParam?.Restriction
            },
            DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                new ChoiceFieldTypeCodeBinding
                {
                    PrimaryDisplay = primaryDisplay,
                    OrderBy = CreateOrderBy(primaryDisplay),
                    Default = "id",
                    Restriction = restrictionParam?.RestrictBy
                }),
            StaticMode = formMode,
            DependentFilter = activePlanFilter
        };
    }


    protected ListFieldConfig CreateListFieldConfig(
        string name,
        string label,
        string itemLabel,
        Func<IListFieldItemType, IListItemFieldConfig> itemConfigFactory,
        ListBinding binding = null,
        ListBinding entityBinding = null)
    {
        // Each list gets a new at-least-one-item behaviour from the field context's behaviour
        // factory, so no behaviour instance is shared between lists.
        return new ListFieldConfig
        {
            StaticLabel = label,
            StaticItemLabel = itemLabel,
            Name = name,
            ItemConfigFactory = itemConfigFactory,
            DataBinding = binding,
            EntityBinding = entityBinding,
            AtLeastOneListItemBehaviour = _fieldContext.BehaviourFactory.CreateListAtLeastOneItemBehaviour()
        };
    }

    protected ListItemFieldConfig CreateListItemFieldConfig(string listName, string label,
        IEnumerable<IFieldConfig> childConfigs,
        ListBinding binding = null,
        ListBinding entityBinding = null,
        FormMode formMode = FormMode.Optional,
        IListFieldItemType creationChoice = null)
    {
        // Null bindings are replaced with empty ListBinding instances, so ToItemRecordBinding
        // below is never called on null.
        binding ??= new ListBinding();
        entityBinding ??= new ListBinding();
        return new ListItemFieldConfig
        {
            Name = listName + "_item",
            StaticLabel = label,
            DataBinding = binding.ToItemRecordBinding(),
            EntityBinding = entityBinding.ToItemRecordBinding(),
            ChildConfigs = childConfigs,
            StaticMode = formMode,
            ItemType = creationChoice
        };
    }

    /// <summary>
    /// Returns a one-element sort list. CreateOrderBy("description") yields a single entry that
    /// sorts by "description" in ascending order.
    /// </summary>
    protected List<CodeOrderBy> CreateOrderBy(string bindingProperty,
        SortDirection sortDirection = SortDirection.Ascending) =>
    [
        new()
        {
            Binding = bindingProperty,
            Direction = sortDirection
        }
    ];

    protected ChoiceRestrictionParam CreateAreaRestriction(string agencyKey)
    {
        // Looks up the active plan for the given agency key, and the result decides which kind of
        // restriction is built.
        var plan = _formContext.ActivePlansService.GetPlanForAgency(agencyKey);
        // With a plan, choices are limited to codes whose id is one of the plan's jurisdiction
        // area keys; a plan with jurisdictions A1 and A2 gives OneOf ["A1", "A2"] on "id". Without
        // a plan, the agency restriction is used instead, and it takes the unit's own agency key
        // from the identity service rather than the agencyKey argument.
        return plan is not null
            ? new ChoiceRestrictionParam
            {
                Restriction = new ChoiceRestriction
                {
                    Operator = ChoiceRestrictionOperator.Eq,
                    Values = plan.Jurisdictions.Select(x => x.AreaKey).ToList()
                },
                RestrictBy = "id"
            }
            : CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey());
    }

    protected static ChoiceRestrictionParam CreateAgencyRestriction(string agencyKey)
    {
        return new ChoiceRestrictionParam
        {
            Restriction = new ChoiceRestriction
            {
                Operator = ChoiceRestrictionOperator.Eq,
                Values =
                [
                    agencyKey,
                    null
                ]
            },
            RestrictBy = "@agencyKey"
        };
    }
}

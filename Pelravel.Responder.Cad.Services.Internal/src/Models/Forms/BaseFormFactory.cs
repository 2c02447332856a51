/*
 * Builds form field configuration objects for derived form factories. Each protected helper
 * returns a new config with its name, static label, data binding and static mode set, plus a type
 * spec for that kind of field. The form context and field context come in through the constructor
 * and are shared by every helper. Choice and multiselect fields both use the ordering and
 * agency-restriction helpers, so the chosen display property also sets the sort order. Address
 * fields read the current CAD session's coverage areas, but only when an agency key is supplied.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    /// <summary>
    /// Derived factories call these helpers to assemble field lists; no helper keeps state between
    /// calls, so each call yields an independent config.
    /// </summary>
    public abstract class BaseFormFactory
    {
        protected readonly ICadFormContextInternal _formContext;
        protected readonly IFieldContext _fieldContext;
        protected readonly IFieldFactory _fieldFactory;

        /// <summary>
        /// The field context must not be null, because its FieldFactory is read here once and
        /// cached for derived classes.
        /// </summary>
        protected BaseFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext)
        {
            _formContext = formContext;
            _fieldContext = fieldContext;
            _fieldFactory = fieldContext.FieldFactory;
        }

        /// <summary>
        /// Builds a hidden text field with no entity binding and the plain Text variant, then
        /// attaches an ID calculation behaviour to it.
        /// </summary>
        protected TextFieldConfig CreateHiddenIdFieldConfig(string name, string label, ISimplePrimitiveBinding dataBinding)
        {
            TextFieldConfig result = CreateTextFieldConfig(name, label, dataBinding, null, FormMode.Hidden);

            // This is set after the text config is built, because CreateTextFieldConfig takes no
            // calculation behaviour.
            result.CalculatedValueBehaviour = new IdCalculationBehaviour();

            return result;
        }

        protected RealFieldConfig CreateRealFieldConfig(string name, string label,
            ISimplePrimitiveBinding dataBinding, FormMode formMode = FormMode.ReadWrite)
        {
            return new RealFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                StaticMode = formMode
            };
        }

        /// <summary>
        /// The min and max values are copied into the measurement spec as given, together with the
        /// variant; null leaves that bound unset in the spec.
        /// </summary>
        protected MeasurementFieldConfig CreateMeasurementFieldConfig(string name, string label,
            IRangePrimitiveBinding dataBinding, MeasurementFieldTypeVariant variant, FormMode formMode =
                FormMode.ReadWrite, int? minValue = null, int? maxValue = null)
        {
            return new MeasurementFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                FieldType = new MeasurementFieldTypeSpec()
                {
                    Variant = variant,
                    MinValue = minValue,
                    MaxValue = maxValue
                },
                StaticMode = formMode
            };
        }

        /// <summary>
        /// The entity binding is optional and stays null when omitted; the min and max bounds go
        /// into the integer spec unchanged.
        /// </summary>
        protected IntegerFieldConfig CreateIntegerFieldConfig(string name, string label,
            ISimplePrimitiveBinding dataBinding, ISimplePrimitiveBinding entityBinding = null,
            FormMode formMode = FormMode.ReadWrite, int? minValue = null, int? maxValue = null)
        {
            return new IntegerFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                EntityBinding = entityBinding,
                StaticMode = formMode,
                FieldType = new IntegerFieldTypeSpec() { MinValue = minValue, MaxValue = maxValue }
            };
        }

        /// <summary>
        /// When cadAgencyKey is given, the config turns on boundary lookup and records an area key
        /// from the session; without it, both stay off or null.
        /// </summary>
        protected AddressFieldConfig CreateAddressConfig(string name, string label,
            IAddressPrimitiveBinding dataBinding, string cadAgencyKey = null, FormMode formMode = FormMode.ReadWrite, 
            AddressFieldTypeProximity proximity = AddressFieldTypeProximity.None)
        {
            // Boundary lookup depends only on whether an agency key was passed, not on its value.
            var lookupBoundaries = cadAgencyKey != null;
            // Takes the first coverage area of the current CAD session. For example, with an
            // agency key and areas [A, B], CadAreaKey is A. It is null if the session has no areas
            // or no key was given. With no key, the session is not read at all.
            var cadAreaKey = cadAgencyKey != null ? _formContext.CadCurrentSession.Session.CoverageAreas.FirstOrDefault() : null;
            return new AddressFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                FieldType = new AddressFieldTypeSpec
                {
                    Proximity = proximity,
                    LookupBoundaries = lookupBoundaries,
                },
                CalculatedValueBehaviour = proximity == AddressFieldTypeProximity.CadLocation ? 
                    new CadHereAddressBehaviour(_formContext) : null,
                StaticMode = formMode,
                CadAgencyKey = cadAgencyKey,
                CadAreaKey = cadAreaKey
            };
        }

        /// <summary>
        /// Date bounds are strings and go into the spec unparsed, so their format is whatever the
        /// spec's consumers expect.
        /// </summary>
        protected DateFieldConfig CreateDateFieldConfig(string name, string label,
            ISimplePrimitiveBinding dataBinding, ISimplePrimitiveBinding entityBinding =null, FormMode formMode = FormMode.ReadWrite,
            string minValue = null, string maxValue = null)
        {
            return new DateFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                EntityBinding = entityBinding,
                FieldType = new DateFieldTypeSpec { MinValue = minValue, MaxValue = maxValue},
                StaticMode = formMode
            };
        }

        /// <summary>
        /// Same shape as the date helper, but builds a year-month spec with string bounds.
        /// </summary>
        protected YearMonthFieldConfig CreateYearMonthFieldConfig(string name, string label,
            ISimplePrimitiveBinding dataBinding, ISimplePrimitiveBinding entityBinding = null, FormMode formMode = FormMode.ReadWrite,
            string minValue = null, string maxValue = null)
        {
            return new YearMonthFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                EntityBinding = entityBinding,
                FieldType = new YearMonthFieldTypeSpec { MinValue = minValue, MaxValue = maxValue},
                StaticMode = formMode
            };
        }

        /// <summary>
        /// Every text field built by this class goes through here, including the hidden ID field,
        /// which passes Hidden as the mode.
        /// </summary>
        protected TextFieldConfig CreateTextFieldConfig(string name, string label, ISimplePrimitiveBinding dataBinding,
            ISimplePrimitiveBinding entityBinding = null, FormMode formMode = FormMode.ReadWrite,
            TextFieldTypeVariant variant = TextFieldTypeVariant.Text)
        {
            return new TextFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = dataBinding,
                EntityBinding = entityBinding,
                StaticMode = formMode,
                FieldType = new TextFieldTypeSpec()
                {
                    Variant = variant
                }
            };
        }

        /// <summary>
        /// primaryDisplay does two jobs: it is the displayed code property and the ascending sort
        /// key. With the default, the list shows "description" and is ordered by it. The code
        /// binding's Default is always "id".
        /// </summary>
        protected ChoiceFieldConfig CreateChoiceFieldConfig(string name, string label, string codeTable,
            ChoicePrimitiveBinding binding, ChoicePrimitiveBinding entityBinding = null, string defaultValue = null,
            FormMode formMode = FormMode.ReadWrite,
            string primaryDisplay = "description",
            ChoiceRestrictionParam restrictionParam = null)
        {
            return new ChoiceFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = binding,
                EntityBinding = entityBinding,
                FieldType = new SimpleChoiceFieldTypeSpec()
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
                        Restriction = restrictionParam?.RestrictBy,
                    }),
                StaticMode = formMode
            };
        }

        /// <summary>
        /// Mirrors the single-choice helper, but takes a collection of default values instead of
        /// one.
        /// </summary>
        protected MultiselectChoiceFieldConfig CreateMultiSelectChoiceFieldConfig(string name, string label, string codeTable,
            ChoicePrimitiveBinding binding, ChoicePrimitiveBinding entityBinding = null, FormMode formMode = FormMode.ReadWrite,
            string primaryDisplay = "description", ICollection<string> defaults = null,
            ChoiceRestrictionParam restrictionParam = null)
        {
            return new MultiselectChoiceFieldConfig
            {
                Name = name,
                StaticLabel = label,
                DataBinding = binding,
                EntityBinding = entityBinding,
                FieldType = new MultiselectChoiceFieldTypeSpec()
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
                        Restriction = restrictionParam?.RestrictBy,
                    }),
                StaticMode = formMode
            };
        }

        /// <summary>
        /// The item factory delegate is only stored here; it is invoked wherever the list config is
        /// consumed.
        /// </summary>
        protected ListFieldConfig CreateListFieldConfig(string name, string label, string itemLabel,
            Func<IListItemFieldConfig> itemConfigFactory,
            ListBinding binding = null, ListBinding entityBinding = null)
        {
            return new ListFieldConfig
            {
                Name = name,
                StaticLabel = label,
                StaticItemLabel = itemLabel,
                ItemConfigFactory = itemConfigFactory,
                DataBinding = binding,
                EntityBinding = entityBinding
            };
        }


        /// <summary>
        /// Builds the record-level config for one list item, with its child field configs.
        /// </summary>
        protected ListItemFieldConfig CreateListItemFieldConfig(string listName, string label,
            IEnumerable<IFieldConfig> childConfigs, ListBinding binding = null, 
            ListBinding entityBinding = null, FormMode formMode = FormMode.ReadWrite)
        {
            // Null bindings are replaced with empty ListBinding instances so ToItemRecordBinding
            // can always be called below.
            binding ??= new ListBinding();
            entityBinding ??= new ListBinding();

            return new ListItemFieldConfig()
            {
                Name = $"{listName}_item",
                StaticLabel = label,
                DataBinding = binding.ToItemRecordBinding(),
                EntityBinding = entityBinding.ToItemRecordBinding(),
                ChildConfigs = childConfigs,
                StaticMode = formMode
            };
        }

        /// <summary>
        /// Returns a one-entry ordering list. For example, CreateOrderBy("description") yields a
        /// single entry that sorts by "description", ascending.
        /// </summary>
        protected List<CodeOrderBy> CreateOrderBy(string bindingProperty, SortDirection sortDirection = SortDirection.Ascending)
        {
            return new List<CodeOrderBy>()
            {
                new ()
                {
                    Binding = bindingProperty, 
                    Direction = sortDirection
                }
            };
        }

        /// <summary>
        /// Builds a restriction that keeps only codes whose agency is the given key, using the In
        /// operator with that one key. Pass the result as restrictionParam to the choice helpers.
        /// </summary>
        protected ChoiceRestrictionParam CreateAgencyRestriction(string agencyKey)
        {
            return new ChoiceRestrictionParam
            {
                Restriction = new ChoiceRestriction
                {
                    Operator = ChoiceRestrictionOperator.In,
                    Values = new List<string>() {agencyKey}
                },
                RestrictBy = CodeConstants.AgencyRestriction
            };
        }
    }
}

/*
 * Builds incident forms by turning field configurations into live fields through the inherited
 * field factory. The create form has an incident summary section followed by a vehicle section,
 * and the edit form has only the incident detail fields. For each form, one FormIRFBehaviour is
 * made and handed to the mode, calculation and filter behaviours of the incident type, modifying
 * circumstances and priority fields, so those fields act on each other through it. Field sequences
 * are lazy iterators, so fields are built and FormIRFBehaviour.Initialize runs only when a
 * sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Codes;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    /// <summary>
    /// Produces the create and edit incident forms, reusing the form context, field context and
    /// field factory inherited from BaseFormFactory, and delegating the vehicle section to the
    /// vehicle form factory.
    /// </summary>
    public class IncidentFormFactory : BaseFormFactory, IIncidentFormFactoryInternal
    {
        /// <summary>
        /// Supplies the vehicle section placed after the incident summary on the create form.
        /// </summary>
        private readonly IVehicleFormFactoryInternal _vehicleFormFactory;
        /// <summary>
        /// Supplies the manual jurisdiction fields for the location field, asked for each time that
        /// field calls its provider delegate.
        /// </summary>
        private readonly ICadJurisdictionManualFieldProvider _cadJurisdictionManualFieldProvider;

        public IncidentFormFactory(
            ICadFormContextInternal formContext,
            IFieldContext fieldContext,
            IVehicleFormFactoryInternal vehicleFormFactory,
            ICadJurisdictionManualFieldProvider cadJurisdictionManualFieldProvider
        )
            : base(formContext, fieldContext)
        {
            _vehicleFormFactory = vehicleFormFactory;
            _cadJurisdictionManualFieldProvider = cadJurisdictionManualFieldProvider;
        }

        /// <summary>
        /// Builds a form for reporting a new incident. When vehicleData is null the vehicle section
        /// runs with RunSearchMode.New; otherwise it uses Edit and the vehicle values are
        /// loaded into the form. Defaults are loaded first and the vehicle data after them, so the
        /// vehicle load sees a form already holding its defaults.
        /// </summary>
        public ICadIncidentCreateForm CreateIncidentForm(IEntityData? vehicleData)
        {
            var formLogger = _fieldContext.LoggerFactory.CreateLogger<CadIncidentCreateForm>();
            var spec = new IdentifiableSpec
            {
                Name = Resources.CAD_Incident,
                Label = Resources.CAD_Incident,
            };
            var irfBehaviour = FormIRFBehaviour.CreateIncidentBehaviour(_formContext);
            var searchMode = vehicleData is null
                ? RunSearchMode.New
                : RunSearchMode.Edit;
            // Nothing is built here yet: the summary and vehicle configs are produced while
            // CreateFields enumerates this sequence.
            IEnumerable<ICompositeFieldConfig> formSectionConfigs = CreateFormSectionConfigs(
                irfBehaviour,
                searchMode
            );
            var fields = _fieldFactory.CreateFields(formSectionConfigs);
            var form = new CadIncidentCreateForm(formLogger, _formContext, irfBehaviour, spec, fields);
            form.LoadDefaultValue();

            if (vehicleData is not null)
            {
                form.LoadVehicleData(vehicleData);
            }

            return form;
        }

        /// <summary>
        /// Builds a form that shows and edits an existing incident. It passes false so no simple
        /// incident type field is made and Initialize receives null in its place. ToList forces the
        /// lazy field sequence, so every field exists and irfBehaviour is initialised before the
        /// form is constructed and LoadFromDto fills it from the incident.
        /// </summary>
        public ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident)
        {
            var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);

            IEnumerable<IInternalField> fields = CreateIncidentDetailsFields(irfBehaviour, false);
            var formLogger = _fieldContext.LoggerFactory.CreateLogger<IncidentDetailsEditForm>();
            var spec = new IdentifiableSpec
            {
                Name = Resources.CAD_Incident,
                Label = Resources.CAD_Incident,
            };
            var editForm = new IncidentDetailsEditForm(formLogger, _formContext, irfBehaviour, spec, fields.ToList());
            editForm.LoadFromDto(incident.ToIncidentEditDto());
            return editForm;
        }

        /// <summary>
        /// The order of the yields sets the section order: incident summary first, then the vehicle
        /// section, both sharing the same irfBehaviour.
        /// </summary>
        private IEnumerable<ICompositeFieldConfig> CreateFormSectionConfigs(
            FormIRFBehaviour irfBehaviour,
            RunSearchMode searchMode
        )
        {
            yield return CreateIncidentSummaryConfig(irfBehaviour);
            yield return _vehicleFormFactory.CreateSimpleVehicleSection(irfBehaviour, searchMode);
        }

        /// <summary>
        /// The summary record is always in edit mode. Its children come from a lazy sequence, so
        /// the incident fields are created when the record's children are enumerated, not when this
        /// config is made.
        /// </summary>
        private IRecordFieldConfig CreateIncidentSummaryConfig(FormIRFBehaviour irfBehaviour) =>
            new RecordFieldConfig
            {
                Name = "summary",
                StaticLabel = Resources.CAD_IncidentSummary,
                StaticMode = FormMode.Optional,
                DataBinding = new RecordBinding(),
                ChildFields = CreateIncidentSummaryFields(irfBehaviour),
            };

        /// <summary>
        /// Creates the incident type and modifying circumstances fields and, for the create form,
        /// the simple incident type field. It hands them all to irfBehaviour.Initialize before
        /// yielding any of them, so a caller receives fields only after the behaviour knows them.
        /// Yield order is simple type (create only), incident type, modifying circumstances,
        /// priority. The priority field is created only after Initialize has run.
        /// </summary>
        private IEnumerable<IInternalField> CreateIncidentDetailsFields(
            FormIRFBehaviour irfBehaviour,
            bool isCreateForm
        )
        {
            var incidentTypeConfig = CreateIncidentTypeConfig(irfBehaviour);
            var modCircConfig = CreateModifyingCircumstancesConfig(irfBehaviour);
            // The explicit casts throw InvalidCastException if the factory returns a field that is
            // not an IInternalChoiceField.
            var incidentTypeField = (IInternalChoiceField)_fieldFactory.CreateField(incidentTypeConfig);
            var modCircField = (IInternalChoiceField)_fieldFactory.CreateField(modCircConfig);

            if (isCreateForm)
            {
                var simpleIncidentTypeConfig = CreateSimpleIncidentTypeConfig(irfBehaviour);
                var simpleIncidentTypeField = (IInternalChoiceField)
                    _fieldFactory.CreateField(simpleIncidentTypeConfig);
                irfBehaviour.Initialize(simpleIncidentTypeField, incidentTypeField, modCircField);
                yield return simpleIncidentTypeField;
            }
            else
            {
                irfBehaviour.Initialize(null, incidentTypeField, modCircField);
            }

            yield return incidentTypeField;
            yield return modCircField;
            yield return _fieldFactory.CreateField(CreatePriorityConfig(irfBehaviour));
        }

        /// <summary>
        /// Extends the detail fields with the read-only comments and the location field, in that
        /// order, for the create form's summary section.
        /// </summary>
        private IEnumerable<IInternalField> CreateIncidentSummaryFields(FormIRFBehaviour irfBehaviour)
        {
            foreach (var field in CreateIncidentDetailsFields(irfBehaviour, true))
            {
                yield return field;
            }

            yield return _fieldFactory.CreateField(CreateCommentConfig());
            yield return _fieldFactory.CreateField(CreateLocationConfig(irfBehaviour));
        }

        /// <summary>
        /// Offers the incident kinds from the provisioning's IncidentInitiates list, showing each
        /// one's description and keying on its id. The default is the id of the first entry, and
        /// null when the list is empty, because of FirstOrDefault followed by the null-conditional
        /// access.
        /// </summary>
        private IChoiceFieldConfig CreateSimpleIncidentTypeConfig(IFormIRFBehaviourInternal irfBehaviour) =>
            new ChoiceFieldConfig
            {
                Name = Resources.CAD_Incident,
                StaticLabel = Resources.CAD_Incident,
                DataBinding = new ChoicePrimitiveBinding(),
                FieldType = new SimpleChoiceFieldTypeSpec
                {
                    Default = irfBehaviour.Provisioning.IncidentInitiates.FirstOrDefault()?.Id,
                },
                DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                    new()
                    {
                        PrimaryDisplay = "description",
                        Default = "id",
                    }
                ),
                ModeBehaviour = new SimpleIncidentModeBehaviour(irfBehaviour),
                CodeTableOverride = new SimpleIncidentTypeCodeTable(
                    irfBehaviour.Provisioning.IncidentInitiates
                ),
            };

        /// <summary>
        /// Incident type choices come from the CAD coded value table for incident natures and are
        /// sorted by displayValue ascending. The mode, calculated value and filter behaviours all
        /// receive the same irfBehaviour. The entity FieldPath is null if the spec, its dispatch,
        /// or its nature is absent.
        /// </summary>
        private IDependentChoiceFieldConfig CreateIncidentTypeConfig(
            IFormIRFBehaviourInternal irfBehaviour
        ) =>
            new DependentChoiceFieldConfig
            {
                Name = "incidentType",
                StaticLabel = Resources.CAD_IncidentType,
                FieldType = new DependentChoiceFieldTypeSpec
                {
                    CodeTable = _formContext.CadCodedValueSource.IncidentNatureName,
                },
                DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                    new()
                    {
                        PrimaryDisplay = "displayValue",
                        OrderBy = CreateOrderBy("displayValue", SortDirection.Ascending),
                    }
                ),
                ModeBehaviour = new IncidentTypeModeBehaviour(irfBehaviour),
                CalculatedValueBehaviour = new IncidentTypeCalculationBehaviour(irfBehaviour),
                DependentFilter = new IncidentTypeFilter(irfBehaviour),
                DataBinding = CreateIncidentFormBindings.IncidentTypeFieldBinding,
                EntityBinding = new ChoicePrimitiveBinding
                {
                    CodeBinding = "id",
                    FieldPath = Spec?.Dispatch?.Nature?.Nature,
                },
            };

        private IDependentChoiceFieldConfig CreateModifyingCircumstancesConfig(
            IFormIRFBehaviourInternal irfBehaviour
        )
        {
            // One ModCircSharedBehaviour instance is given to the mode, calculation and filter
            // behaviours below, so all three work through the same object rather than separate
            // copies.
            var sharedBehaviour = new ModCircSharedBehaviour(irfBehaviour);
            return new DependentChoiceFieldConfig
            {
                Name = "modifyingCircumstances",
                StaticLabel = Resources.CAD_ModifyingCircumstances,
                FieldType = new DependentChoiceFieldTypeSpec
                {
                    CodeTable = _formContext.CadCodedValueSource.IncidentNatureModifyingCircumstanceName,
                },
                DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                    new()
                    {
                        PrimaryDisplay = "description",
                        OrderBy = CreateOrderBy("description", SortDirection.Ascending),
                    }
                ),
                ModeBehaviour = new ModCircModeBehaviour(sharedBehaviour),
                CalculatedValueBehaviour = new ModCircCalculationBehaviour(sharedBehaviour),
                DependentFilter = new ModCircFilter(sharedBehaviour),
                DataBinding = CreateIncidentFormBindings.ModifyingCircumstancesFieldBinding,
                EntityBinding = new ChoicePrimitiveBinding
                {
                    CodeBinding = "id",
                    FieldPath = Spec?.Dispatch?.Nature?.ModifyingCircumstance,
                },
            };
        }

        private IChoiceFieldConfig CreatePriorityConfig(FormIRFBehaviour irfBehaviour) =>
            new ChoiceFieldConfig
            {
                Name = "priority",
                StaticLabel = Resources.CAD_Priority,
                DataBinding = CreateIncidentFormBindings.PriorityFieldBinding,
                EntityBinding = new ChoicePrimitiveBinding
                {
                    CodeBinding = "id",
                    FieldPath = Spec?.Dispatch?.Priority,
                },
                FieldType = new SimpleChoiceFieldTypeSpec(),
                DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
                    new()
                    {
                        PrimaryDisplay = "description",
                        OrderBy = CreateOrderBy("@order", SortDirection.Ascending),
                    }
                ),
                ModeBehaviour = new IncidentSelectionModeBehaviour(irfBehaviour, FormMode.Optional),
                CalculatedValueBehaviour = new DefaultPriorityBehaviour(irfBehaviour),
                CodeTableOverride = irfBehaviour.Provisioning.GetPriorityCodeTable(
                    irfBehaviour.AgencyKey
                ),
            };

        /// <summary>
        /// The comments field is always read-only and has only a data binding, no entity binding.
        /// </summary>
        private ICommentFieldConfig CreateCommentConfig() =>
            new CommentFieldConfig
            {
                Name = "comments",
                StaticLabel = Resources.CAD_AdditionalDetails,
                DataBinding = CreateIncidentFormBindings.CommentBinding,
                FieldType = new CommentFieldTypeSpec(),
                StaticMode = FormMode.ReadOnly,
            };
            
        /// <summary>
        /// Location uses advanced proximity and fills itself through CadHereAddressBehaviour.
        /// Boundary lookup is turned on only when the behaviour has an agency key. For example, a
        /// null AgencyKey gives LookupBoundaries false and also passes null as CadAgencyKey. The
        /// jurisdiction provider is a delegate, so GetFields(null) runs each time the field invokes
        /// it, not when this config is built.
        /// </summary>
        private IAddressFieldConfig CreateLocationConfig(FormIRFBehaviour irfBehaviour) =>
            new AddressFieldConfig
            {
                Name = "address",
                StaticLabel = Resources.CAD_Location,
                DataBinding = CreateIncidentFormBindings.AddressBinding,
                EntityBinding = Spec?.Dispatch?.Location?.Address?.CreateBinding(),
                FieldType = new AddressFieldTypeSpec
                {
                    Proximity = AddressFieldTypeProximity.Far,
                    LookupBoundaries = irfBehaviour.AgencyKey is not null,
                },
                CalculatedValueBehaviour = new CadHereAddressBehaviour(_formContext),
                StaticMode = FormMode.Optional,
                CadAgencyKey = irfBehaviour.AgencyKey,
                CadJurisdictionManualFieldProvider = () =>
                    _cadJurisdictionManualFieldProvider.GetFields(null),
            };

        /// <summary>
        /// Reads the incident spec again on every access. Each config reaches its binding path
        /// through null-conditional steps, so a missing incident spec or sub-part gives a null path
        /// or binding instead of an exception at that step.
        /// </summary>
        private CadIncidentSpec? Spec => _formContext.SpecService.AvailableSpec.CadEntities.Incident;
    }
}

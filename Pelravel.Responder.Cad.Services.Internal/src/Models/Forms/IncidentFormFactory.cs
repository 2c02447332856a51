/*
 * Builds two incident forms from field configurations: a create form with an incident summary and
 * a vehicle section, and an edit form for incident details. The create path builds section
 * configs, turns them into fields through the field factory, then loads default values and, when
 * given, vehicle data. The edit path builds only the incident type, modifying circumstances and
 * priority fields and fills them from the incident's edit DTO. Each form gets one FormIRFBehaviour
 * instance, which its field behaviours, filters and calculations receive and which is initialized
 * with the type fields as they are created.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Codes;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Filters;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
	/// <summary>
	/// Form context and field context are kept by the base factory; this class adds only the
	/// vehicle factory, which supplies the create form's vehicle section.
	/// </summary>
	public class IncidentFormFactory : BaseFormFactory, IIncidentFormFactoryInternal
	{
		private readonly IVehicleFormFactoryInternal _vehicleFormFactory;

		public IncidentFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext,
			IVehicleFormFactoryInternal vehicleFormFactory) :
			base(formContext, fieldContext)
		{
			_vehicleFormFactory = vehicleFormFactory;
		}

		/// <summary>
		/// A null vehicleData gives a form with search mode NONE on the vehicle section and no
		/// vehicle load; any other value switches the section to FIELD_BASED search and loads that
		/// data into the form.
		/// </summary>
		public ICadIncidentCreateForm CreateIncidentForm(IEntityData? vehicleData)
		{
			// Info
			ILogger<CadIncidentCreateForm> logger = _fieldContext.LoggerFactory.CreateLogger<CadIncidentCreateForm>();
			IdentifiableSpec specification = new()
			{
				Name = Properties.Resources.CAD_Incident,
				Label = Properties.Resources.CAD_Incident
			};

			// Setup
			var irfBehaviour = FormIRFBehaviour.CreateIncidentBehaviour(_formContext);
			// Section configs come from an iterator, so the summary and vehicle configs are only
			// built when CreateFields enumerates them.
			IEnumerable<ICompositeFieldConfig> sectionConfigs = CreateFormSectionConfigs(irfBehaviour,
				vehicleData == null ? RunSearchMode.NONE : RunSearchMode.FIELD_BASED);
			// The summary config's child fields are themselves a deferred sequence, so creating
			// them and initializing irfBehaviour with them happens whenever that child sequence is
			// enumerated, not here.
			IReadOnlyCollection<IInternalField> containedFields = _fieldFactory.CreateFields(sectionConfigs);

			// Create
			var incidentForm = new CadIncidentCreateForm(logger, _formContext, irfBehaviour, specification,
				containedFields);

			// Defaults are loaded before vehicle data, so a value set by the vehicle load is not
			// later replaced by a default from this method.
			incidentForm.LoadDefaultValue();
			if (vehicleData != null)
			{
				incidentForm.LoadVehicleData(vehicleData);
			}
			return incidentForm;
		}

		/// <summary>
		/// The edit form has no simplified incident field: details are built with isCreateForm
		/// false, so the behaviour is initialized with null in that slot.
		/// </summary>
		public ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident)
		{
			// Setup
			FormIRFBehaviour irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);
			// ToList forces the iterator now, creating the fields and running
			// irfBehaviour.Initialize before the form is constructed.
			IReadOnlyCollection<IInternalField> fields =
				CreateIncidentDetailsFields(irfBehaviour, false).ToList();

			// Create
			ILogger<IncidentDetailsEditForm> logger =
				_fieldContext.LoggerFactory.CreateLogger<IncidentDetailsEditForm>();
			IdentifiableSpec specification = new()
			{
				Name = Properties.Resources.CAD_Incident,
				Label = Properties.Resources.CAD_Incident
			};

			var incidentForm = new IncidentDetailsEditForm(logger, _formContext, irfBehaviour, specification, fields);
			// The form is filled from the incident only after construction, so the loaded values
			// go into fields already wired to irfBehaviour.
			incidentForm.LoadFromDto(incident.ToIncidentEditDto());

			return incidentForm;
		}

		/// <summary>
		/// Yields the summary section first and the vehicle section second; both share the same
		/// irfBehaviour.
		/// </summary>
		private IEnumerable<ICompositeFieldConfig> CreateFormSectionConfigs(FormIRFBehaviour irfBehaviour,
			RunSearchMode searchMode)
		{
			yield return CreateIncidentSummaryConfig(irfBehaviour);
			yield return _vehicleFormFactory.CreateSimpleVehicleSection(irfBehaviour, searchMode);
		}

		private IRecordFieldConfig CreateIncidentSummaryConfig(FormIRFBehaviour irfBehaviour)
		{
			var summaryFieldConfig = new RecordFieldConfig();

			// Top-level field config props and attributes
			summaryFieldConfig.Name = "summary";
			summaryFieldConfig.StaticLabel = Properties.Resources.CAD_IncidentSummary;
			// The summary record is read-only as a whole; child fields such as comments set their
			// own mode.
			summaryFieldConfig.StaticMode = FormMode.READONLY;

			// Compound and nested field config properties
			summaryFieldConfig.DataBinding = new RecordBinding();
			// Assigned as a lazy sequence; each enumeration creates new field instances and calls
			// irfBehaviour.Initialize again.
			summaryFieldConfig.ChildFields = CreateIncidentSummaryFields(irfBehaviour);
			return summaryFieldConfig;
		}

		/// <summary>
		/// Yields, in order, the simplified incident field (create only), incident type, modifying
		/// circumstances and priority. Initialize runs on the first enumeration step, before any
		/// field is yielded, so consumers never see a type field whose behaviour is not yet
		/// initialized.
		/// </summary>
		private IEnumerable<IInternalField> CreateIncidentDetailsFields(FormIRFBehaviour irfBehaviour, bool isCreateForm)
		{
			var incidentTypeConfig = CreateIncidentTypeConfig(irfBehaviour);
			var modCircConfig = CreateModifyingCircumstancesConfig(irfBehaviour);
			// The casts throw InvalidCastException if the factory returns a field that is not a
			// choice field for these configs.
			var incidentType = (IInternalChoiceField)_fieldFactory.CreateField(incidentTypeConfig);
			var modCirc = (IInternalChoiceField)_fieldFactory.CreateField(modCircConfig);

			if (isCreateForm)
			{
				var simplifiedIncidentTypeConfig = CreateSimpleIncidentTypeConfig(irfBehaviour);
				var simpleTypeField = (IInternalChoiceField)_fieldFactory.CreateField(simplifiedIncidentTypeConfig);
				irfBehaviour.Initialize(simpleTypeField, incidentType, modCirc);
				yield return simpleTypeField;
			}
			else
			{
				irfBehaviour.Initialize(null, incidentType, modCirc);
			}

			yield return incidentType;
			yield return modCirc;
			// Priority is created after Initialize, so its config is built against an already
			// initialized behaviour.
			yield return _fieldFactory.CreateField(CreatePriorityConfig(irfBehaviour));
		}

		private IEnumerable<IInternalField> CreateIncidentSummaryFields(FormIRFBehaviour irfBehaviour)
		{
			// The summary reuses the detail fields in create mode, then appends comments and
			// location, giving six fields in that order.
			foreach (IInternalField field in CreateIncidentDetailsFields(irfBehaviour, true))
			{
				yield return field;
			}
			yield return _fieldFactory.CreateField(CreateCommentConfig());
			yield return _fieldFactory.CreateField(CreateLocationConfig(irfBehaviour));
		}

		private IChoiceFieldConfig CreateSimpleIncidentTypeConfig(IFormIRFBehaviourInternal irfBehaviour)
		{
			// The default is the Id of the first provisioned incident initiate, or null when there
			// are none, which leaves the field with no default.
			string? defaultSelection = irfBehaviour.Provisioning.IncidentInitiates.Values.FirstOrDefault()?.Id;
			var fieldConfig = new ChoiceFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = Properties.Resources.CAD_Incident;
			fieldConfig.StaticLabel = Properties.Resources.CAD_Incident;

			// Compound and nested field config properties
			fieldConfig.DataBinding = new ChoicePrimitiveBinding();
			fieldConfig.FieldType = new SimpleChoiceFieldTypeSpec
			{
				Default = defaultSelection
			};
			// Options show their "description" column and take their default from the "id" column.
			fieldConfig.DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
				new ChoiceFieldTypeCodeBinding
				{
					PrimaryDisplay = "description",
					Default = "id"
				});
			fieldConfig.ModeBehaviour = new SimpleIncidentModeBehaviour(irfBehaviour);
			// Options come from the provisioned incident initiates rather than a shared code
			// table, so this list and the default above use the same source.
			fieldConfig.CodeTableOverride = new SimpleIncidentTypeCodeTable(irfBehaviour.Provisioning.IncidentInitiates);
			return fieldConfig;
		}

		private IDependentChoiceFieldConfig CreateIncidentTypeConfig(IFormIRFBehaviourInternal irfBehaviour)
		{
			var fieldConfig = new DependentChoiceFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = "incidentType";
			fieldConfig.StaticLabel = Properties.Resources.CAD_IncidentType;

			// Compound and nested field config properties
			fieldConfig.FieldType = new DependentChoiceFieldTypeSpec
			{
				CodeTable = _formContext.CadCodedValueSource.IncidentNatureName
			};
			fieldConfig.DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
				new ChoiceFieldTypeCodeBinding
				{
					PrimaryDisplay = "description",
					OrderBy = CreateOrderBy("description", SortDirection.ASC)
				});
			fieldConfig.ModeBehaviour = new IncidentTypeModeBehaviour(irfBehaviour);
			fieldConfig.CalculatedValueBehaviour = new IncidentTypeCalculationBehaviour(irfBehaviour);
			fieldConfig.DependentFilter = new IncidentTypeFilter(irfBehaviour);
			fieldConfig.DataBinding = CreateIncidentFormBindings.IncidentTypeFieldBinding;
			return fieldConfig;
		}

		private IDependentChoiceFieldConfig CreateModifyingCircumstancesConfig(
			IFormIRFBehaviourInternal irfBehaviour)
		{
			// One shared instance is passed to the mode, calculation and filter behaviours, so all
			// three work from the same object.
			var aggRuleBehaviour = new ModCircSharedBehaviour(irfBehaviour);
			var fieldConfig = new DependentChoiceFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = "modifyingCircumstances";
			fieldConfig.StaticLabel = Properties.Resources.CAD_ModifyingCircumstances;

			// Compound and nested field config properties
			fieldConfig.FieldType = new DependentChoiceFieldTypeSpec
			{
				CodeTable = _formContext.CadCodedValueSource.IncidentNatureModifyingCircumstanceName
			};
			fieldConfig.DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
				new ChoiceFieldTypeCodeBinding
				{
					PrimaryDisplay = "description",
					OrderBy = CreateOrderBy("description", SortDirection.ASC)
				});
			fieldConfig.ModeBehaviour = new ModCircModeBehaviour(aggRuleBehaviour);
			fieldConfig.CalculatedValueBehaviour = new ModCircCalculationBehaviour(aggRuleBehaviour);
			fieldConfig.DependentFilter = new ModCircFilter(aggRuleBehaviour);
			fieldConfig.DataBinding = CreateIncidentFormBindings.ModifyingCircumstancesFieldBinding;
			return fieldConfig;
		}

		private IChoiceFieldConfig CreatePriorityConfig(FormIRFBehaviour irfBehaviour)
		{
			var fieldConfig = new ChoiceFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = "priority";
			fieldConfig.StaticLabel = Properties.Resources.CAD_Priority;

			// Compound and nested field config properties
			fieldConfig.DataBinding = CreateIncidentFormBindings.PriorityFieldBinding;
			fieldConfig.FieldType = new SimpleChoiceFieldTypeSpec();
			fieldConfig.DynamicCodeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
				new ChoiceFieldTypeCodeBinding
				{
					PrimaryDisplay = "description",
					OrderBy = CreateOrderBy("@order", SortDirection.ASC)
				});
			// The priority code table is chosen per agency through the behaviour's agency key.
			fieldConfig.CodeTableOverride = irfBehaviour.Provisioning.GetPriorityCodeTable(irfBehaviour.AgencyKey);
			fieldConfig.ModeBehaviour =
				new IncidentSelectionModeBehaviour(irfBehaviour, FormMode.READONLY);
			// Priority can be calculated from irfBehaviour, which Initialize has set up by the
			// time this field is created.
			fieldConfig.CalculatedValueBehaviour = new DefaultPriorityBehaviour(irfBehaviour);
			return fieldConfig;
		}

		private ICommentFieldConfig CreateCommentConfig()
		{
			var fieldConfig = new CommentFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = "comments";
			fieldConfig.StaticLabel = Properties.Resources.CAD_AdditionalDetails;

			// Compound and nested field config properties
			fieldConfig.DataBinding = CreateIncidentFormBindings.CommentBinding;
			fieldConfig.FieldType = new CommentFieldTypeSpec();
			// Comments stay editable although the summary record they sit in is statically
			// read-only.
			fieldConfig.StaticMode = FormMode.EDIT;
			return fieldConfig;
		}

		private IAddressFieldConfig CreateLocationConfig(FormIRFBehaviour irfBehaviour)
		{
			var fieldConfig = new AddressFieldConfig();

			// Top-level field config props and attributes
			fieldConfig.Name = "address";
			fieldConfig.StaticLabel = Properties.Resources.CAD_Location;

			// Compound and nested field config properties
			fieldConfig.DataBinding = CreateIncidentFormBindings.AddressBinding;
			// Address lookup uses proximity THREE and also looks up boundaries for the address.
			fieldConfig.FieldType = new AddressFieldTypeSpec
			{
				Proximity = AddressFieldTypeProximity.THREE,
				LookupBoundaries = true
			};
			// The value is calculated from the form context, while the field itself stays
			// read-only.
			fieldConfig.CalculatedValueBehaviour = new CadHereAddressBehaviour(_formContext);
			fieldConfig.StaticMode = FormMode.READONLY;
			fieldConfig.CadAgencyKey = irfBehaviour.AgencyKey;
			// The area key is the session's first coverage area, or the type's default value when
			// the session has none.
			fieldConfig.CadAreaKey = _formContext.CadCurrentSession.Session.CoverageAreas.FirstOrDefault();
			return fieldConfig;
		}
	}
}

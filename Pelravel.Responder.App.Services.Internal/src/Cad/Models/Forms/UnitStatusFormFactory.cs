/*
 * Assembles the unit status form from field configurations: a status choice, a dispositions list,
 * and an additionalInfo record that holds comment, location, destination and odometer.
 * CreateUnitStatusForm turns the configs into fields through the base factory's field factory,
 * wraps them in a UnitStatusForm, applies defaults and then overlays any supplied update. Mode
 * behaviours from UnitStatusBehaviours are attached to the additional-info fields and to the
 * dispositions list. The disposition choice's allowed codes are narrowed from the current incident
 * each time a list item's config is built.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class UnitStatusFormFactory : BaseFormFactory, IUnitStatusFormFactoryInternal
{
	private readonly ICadService _cadService;
	private readonly ILogger<UnitStatusFormFactory> _logger;

	public UnitStatusFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext, ICadService cadService)
		: base(formContext, fieldContext)
	{
		_logger = formContext.LoggerFactory.CreateLogger<UnitStatusFormFactory>();
		_cadService = cadService;
	}

	public ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate? updateInfo = null)
	{
		_formContext.IdentityService.GetUnitAgencyKey();
		var logger = _fieldContext.LoggerFactory.CreateLogger<UnitStatusForm>();
		var identifier = new IdentifiableSpec
		{
			Name = "UnitStatus",
			Label = "UnitStatus"
		};
		var fieldConfigs = CreateFormFieldConfigs();
		var fields = _fieldFactory.CreateFields(fieldConfigs);
		var form = new UnitStatusForm(logger, _formContext, identifier, fields);
		// Defaults are loaded before the supplied update, so the update's values take precedence
		// over them.
		form.LoadDefaultValue();
		if (updateInfo is not null)
		{
			form.LoadFromDto(updateInfo);
		}

		return form;
	}

	/// <summary>
	/// The yield order sets the order in which the top-level fields are created: status, then
	/// dispositions, then additional info.
	/// </summary>
	private IEnumerable<IFieldConfig> CreateFormFieldConfigs()
	{
		yield return CreateStatusConfig();
		yield return CreateDispositionsConfig();
		yield return CreateAdditionalInfoConfig();
	}

	private RecordFieldConfig CreateAdditionalInfoConfig()
	{
		// The record gets a RecordBinding with no properties set, while its children carry full
		// paths such as "$.comment", so the record mainly groups them under one label.
		return new RecordFieldConfig
		{
			Name = UnitStatusFormBindings.AdditionalInfoRecordName,
			StaticLabel = Resources.CAD_AdditionalInfo,
			StaticMode = FormMode.Optional,
			DataBinding = new RecordBinding(),
			ChildFields = _fieldFactory.CreateFields(CreateAdditionalInfoFields())
		};
	}
	
	private IEnumerable<IFieldConfig> CreateAdditionalInfoFields()
	{
		yield return CreateCommentConfig();
		yield return CreateLocationConfig();
		yield return CreateDestinationConfig();
		yield return CreateOdometerConfig();
	}
	
	private IFieldConfig CreateStatusConfig()
	{
		// No default code is set here, and the code table name is taken from the current agency's
		// unit status table through CadCodedValueSource.
		return CreateChoiceFieldConfig(
			name: UnitStatusFormBindings.StatusFieldName,
			label: Resources.CAD_Status,
			codeTable: _formContext.CadCodedValueSource.CurrentAgencyUnitStatusName,
			binding: UnitStatusFormBindings.StatusBinding,
			formMode: FormMode.Optional,
			primaryDisplay: "description"
		);
	}

	private IFieldConfig CreateCommentConfig()
	{
		var config = CreateTextFieldConfig(
			name: UnitStatusFormBindings.CommentFieldName,
			label: Resources.CAD_Comment,
			dataBinding: UnitStatusFormBindings.CommentBinding,
			formMode: FormMode.Optional,
			variant: TextFieldTypeVariant.Multiline
		);

		return config.WithModeBehaviour(UnitStatusBehaviours.CommentModeBehaviour());
	}

	private IFieldConfig CreateLocationConfig()
	{
		var config = CreateAddressConfig(
			name: UnitStatusFormBindings.LocationFieldName,
			label: Resources.CAD_Location,
			dataBinding: UnitStatusFormBindings.LocationBinding,
			formMode: FormMode.Optional,
			proximity: AddressFieldTypeProximity.Near
		);

		return config.WithModeBehaviour(UnitStatusBehaviours.LocationModeBehaviour());
	}
	
	private IFieldConfig CreateDestinationConfig()
	{
		var config = CreateAddressConfig(
			name: UnitStatusFormBindings.DestinationFieldName,
			label: Resources.CAD_Destination,
			dataBinding: UnitStatusFormBindings.DestinationBinding,
			formMode: FormMode.Optional,
			proximity: AddressFieldTypeProximity.Near
		);

		return config.WithModeBehaviour(UnitStatusBehaviours.DestinationModeBehaviour());
	}

	private IFieldConfig CreateOdometerConfig()
	{
		var config = CreateRealFieldConfig(
			name: UnitStatusFormBindings.OdometerFieldName,
			label: Resources.CAD_Odometer,
			dataBinding: UnitStatusFormBindings.OdometerBinding,
			formMode: FormMode.Optional
		);

		return config.WithModeBehaviour(UnitStatusBehaviours.OdometerModeBehaviour());
	}

	private IFieldConfig CreateDispositionsConfig()
	{
		var config = CreateListFieldConfig(
			name: UnitStatusFormBindings.DispositionsFieldName,
			label: Resources.CAD_Dispositions,
			itemLabel: Resources.CAD_Disposition,
			itemConfigFactory: CreateDispositionsItemConfig,
			binding: UnitStatusFormBindings.DispositionsBinding
		);

		// The behaviour receives the incident and provisioning values read when this config is
		// built, along with the coded value source and the logger.
		return config.WithModeBehaviour(UnitStatusBehaviours.DispositionsModeBehaviour(
				_logger,
				_formContext.CadCodedValueSource,
				_formContext.CadService.CurrentIncident,
				_formContext.ProvisioningService.Provisioning
				));
	}

	/// <summary>
	/// The list config receives this method as a delegate instead of calling it here. When
	/// creationChoice is given, it is forwarded as the item's sub-field template, and each call
	/// builds fresh sub-field configs.
	/// </summary>
	private IListItemFieldConfig CreateDispositionsItemConfig(IListFieldItemType? creationChoice = null)
	{
		return CreateListItemFieldConfig(
			listName: UnitStatusFormBindings.DispositionsFieldName,
			label: Resources.CAD_Disposition,
			childConfigs: CreateDispositionsFieldConfigs(),
			formMode: FormMode.Optional,
			creationChoice: creationChoice
		);
	}

	private IEnumerable<IFieldConfig> CreateDispositionsFieldConfigs()
	{
		yield return CreateDispositionConfig();
		yield return CreateDispositionCommentConfig();
	}

	/// <summary>
	/// Builds the disposition choice with a restriction chosen from the current incident. It uses
	/// the IRF's disposition ids if any exist, otherwise the area's agency type key, and otherwise
	/// no restriction at all.
	/// </summary>
	private IFieldConfig CreateDispositionConfig()
	{
		// A null incident, IRF or dispositions list each count as zero, which sends control to the
		// agency-type branch.
		var availableDispositionsCount =
			_cadService.CurrentIncident?.CurrentIrf?.Dispositions?.Count ?? 0;
		var dynamicCodeRestriction = new ChoiceRestriction
		{
			Operator = ChoiceRestrictionOperator.Eq
		};

		var fieldSpec = new SimpleChoiceFieldTypeSpec
		{
			CodeTable = _formContext.CadCodedValueSource.DispositionName,
			Restriction = dynamicCodeRestriction,
		};

		// This binding object is changed below, so its Restriction property depends on which
		// branch runs.
		var codeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(new()
		{
			PrimaryDisplay = "description",
			OrderBy = CreateOrderBy("description", SortDirection.Ascending),
			Default = "id"
		});

		if (availableDispositionsCount > 0)
		{
			// The null-forgiving operators rely on the count check above, which is positive only
			// when every link in the chain is non-null. For example, ids {A, B} give an In
			// restriction on those two ids with no default, while a single id A also makes A the
			// default.
			var restrictionIds = _cadService.CurrentIncident!.CurrentIrf!.Dispositions!;
			dynamicCodeRestriction.Values = restrictionIds.ToHashSet();
			fieldSpec.Default = availableDispositionsCount == 1 ? restrictionIds.First() : null;
			codeBinding.Value.Restriction = "id";
		}
		else
		{
			// With no IRF dispositions, codes are matched through "@agencyTypeKey" against the
			// area's agency type key. If that key is also null, the restriction is removed from
			// the spec altogether.
			var agencyTypeKey = _cadService.CurrentIncident?.Area?.GetAgencyTypeKey();

			if (agencyTypeKey is not null)
			{
				dynamicCodeRestriction.Values = [agencyTypeKey];
				codeBinding.Value.Restriction = "@agencyTypeKey";
			}
			else
			{
				fieldSpec.Restriction = null;
			}
		}

		return new ChoiceFieldConfig
		{
			Name = UnitStatusFormBindings.DispositionFieldName,
			StaticLabel = Resources.CAD_DispositionType,
			DataBinding = UnitStatusFormBindings.DispositionBinding,
			FieldType = fieldSpec,
			DynamicCodeBinding = codeBinding,
			StaticMode = FormMode.Optional
		};
	}

	private IFieldConfig CreateDispositionCommentConfig()
	{
		return CreateTextFieldConfig(
			name: UnitStatusFormBindings.DispositionCommentFieldName,
			label: Resources.CAD_DispositionComments,
			dataBinding: UnitStatusFormBindings.DispositionCommentBinding,
			formMode: FormMode.Optional,
			variant: TextFieldTypeVariant.Multiline
		);
	}
}

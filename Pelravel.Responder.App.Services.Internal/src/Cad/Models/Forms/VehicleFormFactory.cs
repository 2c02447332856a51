/*
 * Builds the field configurations for entering an involved vehicle on an incident and assembles
 * them into a VehicleForm. CreateVehicleForm gets an edit-incident behaviour, lists a hidden id
 * field, a run-search field, a role field and a nested vehicle-info record, turns these into
 * fields through _fieldFactory, then loads defaults and, if given, a stored vehicle.
 * CreateSimpleVehicleSection instead returns a record config holding a shorter field set, for use
 * inside another form. Most coded choice fields are limited by the behaviour's agency key, and
 * entity bindings are read from the vehicle part of the available spec, which may be null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class VehicleFormFactory : BaseMasterEntityFormFactory, IVehicleFormFactoryInternal, ISessionAware
{
    public VehicleFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext)
        : base(formContext, fieldContext)
    { }

    public ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, InvolvedVehicle? vehicle = null)
    {
        var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);
        // No vehicle means a new entry and New search mode; an existing vehicle means Edit.
        var fieldConfigs = CreateVehicleFieldConfigs(irfBehaviour, vehicle == null ? RunSearchMode.New : RunSearchMode.Edit);
        var logger = _fieldContext.LoggerFactory.CreateLogger<VehicleForm>();
        // Name and Label both use the incident resource string.
        var spec = new IdentifiableSpec
        {
            Name = Resources.CAD_Incident,
            Label = Resources.CAD_Incident,
        };
        var fields = _fieldFactory.CreateFields(fieldConfigs);
        var vehicleField = new VehicleForm(logger, _formContext, irfBehaviour, spec, fields);
        // Defaults are loaded first, so a stored vehicle passed in is applied after them.
        vehicleField.LoadDefaultValue();
        if (vehicle != null)
        {
            vehicleField.LoadFromDto(vehicle);
        }

        return vehicleField;
    }

    /// <summary>
    /// The child configs are passed as lazy configs through ChildConfigs, while the full form's
    /// vehicle-info record builds its child fields at once.
    /// </summary>
    public ICompositeFieldConfig CreateSimpleVehicleSection(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
    {
        return new RecordFieldConfig
        {
            Name = "vehicle",
            StaticLabel = Resources.CAD_InvolvedVehicle,
            ModeBehaviour = new VehicleSectionModeBehaviour(irfBehaviour, FormMode.Optional),
            DataBinding = new RecordBinding(),
            EntityBinding = new RecordBinding(),
            MasterEntity = Core.Configuration.Models.Shared.MasterEntity.Incident,
            ChildConfigs = CreateSimpleVehicleSectionFields(irfBehaviour, searchMode),
        };
    }

    /// <summary>
    /// This is an iterator, so its body only runs when ChildConfigs is enumerated. Because of that,
    /// HasValidVehicleRoleDefault is read at enumeration time, not when the section is created.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateSimpleVehicleSectionFields(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
    {
        yield return CreateRunSearchConfig(searchMode);

        // A role field is added only when the behaviour has no valid default role. In that case
        // the field is preset to the first valid code for the agency.
        if (!irfBehaviour.HasValidVehicleRoleDefault)
        {
            yield return CreateDefaultedVehicleRoleConfig(irfBehaviour);
        }

        yield return CreateLicensePlateConfig();
        yield return CreateLicensePlateTypeConfig(irfBehaviour);
        yield return CreateLicensePlateStateConfig(irfBehaviour);
    }

    private IEnumerable<IFieldConfig> CreateVehicleFieldConfigs(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
    {
        // The hidden key field carries the vehicle id binding, so an edited vehicle keeps its
        // identity.
        yield return CreateHiddenIdFieldConfig("key", Resources.CAD_Key, VehicleFormBindings.VehicleIdBinding);
        yield return CreateRunSearchConfig(searchMode);
        yield return CreateVehicleRoleConfig(irfBehaviour);
        yield return CreateVehicleInfoConfig(irfBehaviour);
    }

    /// <summary>
    /// StaticMode fixes this record to Edit, while the simple section decides its mode through
    /// VehicleSectionModeBehaviour.
    /// </summary>
    private IFieldConfig CreateVehicleInfoConfig(FormIRFBehaviour irfBehaviour)
    {
        return new RecordFieldConfig
        {
            Name = "vehicleInfo",
            StaticLabel = Resources.CAD_VehicleInfo,
            StaticMode = FormMode.Optional,
            DataBinding = new RecordBinding(),
            EntityBinding = new RecordBinding(),
            ChildFields = _fieldFactory.CreateFields(CreateVehicleInfoFieldConfigs(irfBehaviour)),
        };
    }

    /// <summary>
    /// The plate, state and type builders are shared with the simple section, but here type comes
    /// after VIN. The yield order sets the order of the fields.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateVehicleInfoFieldConfigs(FormIRFBehaviour irfBehaviour)
    {
        yield return CreateLicensePlateConfig();
        yield return CreateLicensePlateStateConfig(irfBehaviour);
        yield return CreateVehicleColorConfig(irfBehaviour);
        yield return CreateVehicleMakeConfig(irfBehaviour);
        yield return CreateVehicleStyleConfig(irfBehaviour);
        yield return CreateVehicleVinConfig();
        yield return CreateLicensePlateTypeConfig(irfBehaviour);
        yield return CreateLicenseExpirationDateConfig();
        yield return CreateVehicleOwnerConfig();
        yield return CreateVehicleCommentConfig();
    }

    private IMultiselectChoiceFieldConfig CreateDefaultedVehicleRoleConfig(FormIRFBehaviour irfBehaviour)
    {
        var relevantAgencyKey = irfBehaviour.AgencyKey;

        var vehicleRoleCodeTable = _formContext.CadCodedValueSource.GetVehicleRolesCodeTable();
        // The lookup takes the first code that passes IsValid and whose "agencyKey" attribute
        // equals the agency key exactly. Example: with codes A (invalid, agency 1), B (valid,
        // agency 2) and C (valid, agency 1), agency 1 yields C. If the table, its codes or any
        // match is missing, the result is null.
        var defaultRoleCode = vehicleRoleCodeTable?
            .Codes?
            .FirstOrDefault(x => x.IsValid()
                && x.GetAttributeValue("agencyKey") == relevantAgencyKey
            )?.Id;

        // When no code matched, defaults is a one-element collection holding null, not an empty
        // one.
        return CreateVehicleRoleConfig(irfBehaviour, defaults: [defaultRoleCode]);
    }
    private IMultiselectChoiceFieldConfig CreateVehicleRoleConfig(FormIRFBehaviour irfBehaviour, FormMode formMode = FormMode.Optional, ICollection<string>? defaults = null)
    {
        // Role values use "displayValue", while the single-choice fields below use "description".
        return CreateMultiSelectChoiceFieldConfig("roleKeys", Resources.CAD_VehicleRoles, _formContext.CadCodedValueSource.VehicleRoleName, VehicleFormBindings.VehicleRoleBinding, formMode : formMode, primaryDisplay : "displayValue", defaults : defaults, restrictionParam : CreateAgencyRestriction(irfBehaviour.AgencyKey));
    }

    private IYearMonthFieldConfig CreateLicenseExpirationDateConfig()
    {
        // The selectable range is given as ISO 8601 durations, 100 years back and 100 years
        // forward.
        return CreateYearMonthFieldConfig("licenseExpiration", Resources.CAD_ExpirationDate, VehicleFormBindings.LicenseExpirationBinding, CreateEntitySimpleBinding(Spec?.LicenseExpirationDate), formMode : FormMode.Optional, minValue : "-P100Y", maxValue : "P100Y");
    }

    private IChoiceFieldConfig CreateVehicleMakeConfig(FormIRFBehaviour irfBehaviour)
    {
        return CreateChoiceFieldConfig("makeAlias", Resources.CAD_VehicleMake, _formContext.CadCodedValueSource.VehicleMakeName, VehicleFormBindings.VehicleMakeBinding, CreateEntityChoiceBinding(Spec?.Make), formMode : FormMode.Optional, primaryDisplay: "description", restrictionParam : CreateAgencyRestriction(irfBehaviour.AgencyKey));
    }

    private IChoiceFieldConfig CreateVehicleColorConfig(FormIRFBehaviour irfBehaviour)
    {
        return CreateChoiceFieldConfig("primaryColorKey", Resources.CAD_VehicleColor, _formContext.CadCodedValueSource.VehicleColorName, VehicleFormBindings.VehiclePrimaryColorBinding, CreateEntityChoiceBinding(Spec?.PrimaryColor), formMode: FormMode.Optional, primaryDisplay: "description", restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
    }

    private IChoiceFieldConfig CreateVehicleStyleConfig(FormIRFBehaviour irfBehaviour)
    {
        return CreateChoiceFieldConfig("styleKey", Resources.CAD_VehicleStyle, _formContext.CadCodedValueSource.VehicleStyleName, VehicleFormBindings.VehicleStyleBinding, CreateEntityChoiceBinding(Spec?.Style), formMode: FormMode.Optional, primaryDisplay: "description", restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
    }

    private ITextFieldConfig CreateVehicleVinConfig()
    {
        return CreateTextFieldConfig("vin", Resources.CAD_VehicleVin, VehicleFormBindings.VehicleVinBinding, CreateEntitySimpleBinding(Spec?.Vin), formMode : FormMode.Optional, TextFieldTypeVariant.Sentence);
    }

    private ITextFieldConfig CreateVehicleOwnerConfig()
    {
        // Owner and comment bind to fixed entity names rather than to properties of Spec.
        return CreateTextFieldConfig("owner", Resources.CAD_VehicleOwner, VehicleFormBindings.VehicleOwnerBinding, CreateEntitySimpleBinding("owner"), formMode : FormMode.Optional, TextFieldTypeVariant.Sentence);
    }

    private ITextFieldConfig CreateVehicleCommentConfig()
    {
        return CreateTextFieldConfig("comment", Resources.CAD_AdditionalDetails, VehicleFormBindings.VehicleAdditionalDetailsBinding, CreateEntitySimpleBinding("comment"), formMode : FormMode.Optional, TextFieldTypeVariant.Multiline);
    }

    private ITextFieldConfig CreateLicensePlateConfig()
    {
        return CreateTextFieldConfig("licensePlate", Resources.CAD_LicensePlate, VehicleFormBindings.LicensePlateBinding, CreateEntitySimpleBinding(Spec?.LicensePlate), formMode: FormMode.Optional, TextFieldTypeVariant.Sentence);
    }

    private IChoiceFieldConfig CreateLicensePlateTypeConfig(FormIRFBehaviour irfBehaviour)
    {
        // The default plate type comes from the provisioning defaults for vehicles.
        return CreateChoiceFieldConfig("licenseTypeKey", Resources.CAD_LicensePlateType, _formContext.CadCodedValueSource.VehicleLicensePlateTypeName, VehicleFormBindings.LicensePlateTypeBinding, CreateEntityChoiceBinding(Spec?.LicenseType), defaultValue: irfBehaviour.Provisioning.Defaults.Vehicle.DefaultLicenseTypeKey, formMode: FormMode.Optional, primaryDisplay: "description", restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
    }

    private IChoiceFieldConfig CreateLicensePlateStateConfig(FormIRFBehaviour irfBehaviour)
    {
        // restrictTo is null, so unlike the other coded fields, plate states are not limited by
        // agency.
        return CreateChoiceFieldConfig("licenseStateKey", Resources.CAD_LicensePlateState, _formContext.CadCodedValueSource.VehicleLicensePlateStateName, VehicleFormBindings.LicensePlateStateBinding, CreateEntityChoiceBinding(Spec?.LicenseState), defaultValue: irfBehaviour.Provisioning.Defaults.Vehicle.DefaultLicenseStateKey, formMode: FormMode.Optional, primaryDisplay: "description", restrictionParam: null);
    }

    /// <summary>
    /// This is re-read on every access and is null when there is no available spec or it has no
    /// CadEntities.
    /// </summary>
    private CadVehicleSpec? Spec => _formContext.SpecService.AvailableSpec?.CadEntities?.Vehicle;
}

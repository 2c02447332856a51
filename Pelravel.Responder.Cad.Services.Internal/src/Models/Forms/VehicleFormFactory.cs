/*
 * Builds field configurations and VehicleForm instances for vehicles involved in an incident.
 * CreateVehicleForm makes an IRF behaviour for the incident's agency, builds a hidden key, run
 * search, role and a nested vehicle info record, then loads defaults and, when given, an existing
 * vehicle. CreateSimpleVehicleSection instead returns a compact record config with run search, an
 * optional defaulted role, and plate, plate type and plate state. Its visibility is left to
 * VehicleSectionModeBehaviour. The role, make, color, style and plate type choices are restricted
 * to the behaviour's agency key; plate state has no restriction. Most detail fields are created in
 * view mode, role in edit mode.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Incident;
using Pelravel.Responder.Core.Configuration.Models.Agency.Resources.Datalist.Codes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode.Restriction;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public class VehicleFormFactory : BaseMasterEntityFormFactory, IVehicleFormFactoryInternal, ISessionAware
    {
        /// <summary>
        /// Every form from this factory is tied to the incident master entity.
        /// </summary>
        public VehicleFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext) : base(formContext, fieldContext, MasterEntity.Incident) { }

        public ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, InvolvedVehicle vehicle = null)
        {
            var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);

            // An existing vehicle opens with run search in result mode; a new one starts with no
            // search.
            var runSearchMode = vehicle == null ? RunSearchMode.None : RunSearchMode.Result;
            // The config sequence is produced lazily by the iterator and only built into fields
            // here.
            var fields = _fieldFactory.CreateFields(CreateVehicleFieldConfigs(irfBehaviour, runSearchMode));

            var logger = _fieldContext.LoggerFactory.CreateLogger<VehicleForm>();
            var involvedIdentifiableSpec = new IdentifiableSpec { Name = Resources.CAD_Incident, Label = Resources.CAD_Incident };

            var form = new VehicleForm(logger, _formContext, irfBehaviour, involvedIdentifiableSpec, fields);
            // Defaults load first so that values from an existing vehicle then replace them.
            form.LoadDefaultValue();

            if (vehicle != null)
                form.LoadFromDto(vehicle);

            return form;
        }

        /// <summary>
        /// Takes the caller's IRF behaviour so the section shares agency, provisioning and IRF
        /// state with the surrounding form.
        /// </summary>
        public ICompositeFieldConfig CreateSimpleVehicleSection(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
        {
            return new RecordFieldConfig
            {
                Name = VehicleFormBindings.VehicleSectionName,
                StaticLabel = Resources.CAD_InvolvedVehicle,
                ModeBehaviour = new VehicleSectionModeBehaviour(irfBehaviour, FormMode.Edit),
                DataBinding = new RecordBinding(),
                EntityBinding = new RecordBinding(),
                MasterEntity = MasterEntity.Incident,
                ChildConfigs = CreateSimpleVehicleSectionFields(irfBehaviour, searchMode)
            };
        }

        private IEnumerable<IFieldConfig> CreateSimpleVehicleSectionFields(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
        {
            yield return CreateRunSearchConfig(searchMode);

            // A role field is added only when provisioning has no usable default role; it is then
            // prefilled from the code table by agency. When the provisioned default is valid, this
            // section has no role field.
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
            // The hidden key field carries the involvement's record key, bound at the involvement
            // level.
            yield return CreateHiddenIdFieldConfig(VehicleFormBindings.VehicleIdFieldName, Resources.CAD_Key, VehicleFormBindings.VehicleIdBinding);
            yield return CreateRunSearchConfig(searchMode);
            yield return CreateVehicleRoleConfig(irfBehaviour);
            yield return CreateVehicleInfoConfig(irfBehaviour);
        }

        /// <summary>
        /// Unlike the simple section, which passes ChildConfigs, this record builds its child
        /// fields at once through the field factory.
        /// </summary>
        private IFieldConfig CreateVehicleInfoConfig(FormIRFBehaviour irfBehaviour)
        {
            return new RecordFieldConfig
            {
                Name = VehicleFormBindings.VehicleInfoSectionName,
                StaticLabel = Resources.CAD_VehicleInfo,
                StaticMode = FormMode.Edit,
                DataBinding = new RecordBinding(),
                EntityBinding = new RecordBinding(),
                ChildFields = _fieldFactory.CreateFields(CreateVehicleInfoFieldConfigs(irfBehaviour))
            };
        }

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

        /// <summary>
        /// Picks the first valid code whose "agencyKey" attribute equals the behaviour's agency
        /// key, using ordinal string equality, and offers its Id as the single default. A missing
        /// table or no match leaves the Id null.
        /// </summary>
        private IMultiselectChoiceFieldConfig CreateDefaultedVehicleRoleConfig(FormIRFBehaviour irfBehaviour)
        {
            var vehicleRolesCodeTable = _formContext.CadCodedValueSource.GetVehicleRolesCodeTable();
            var relevantAgencyKey = irfBehaviour.AgencyKey;

            var defaultRoleKey = vehicleRolesCodeTable
                ?.Codes
                ?.FirstOrDefault(x => x.IsValid() && x.GetAttributeValue("agencyKey") == relevantAgencyKey)
                ?.Id;

            return CreateVehicleRoleConfig(irfBehaviour,defaults: new List<string> { defaultRoleKey});
        }

        /// <summary>
        /// Role is a multi-select, edit mode by default, showing each item's "displayValue" and
        /// limited to the agency's codes.
        /// </summary>
        private IMultiselectChoiceFieldConfig CreateVehicleRoleConfig(FormIRFBehaviour irfBehaviour, FormMode formMode = FormMode.Edit, ICollection<string> defaults = null)
        {
            return CreateMultiSelectChoiceFieldConfig(VehicleFormBindings.VehicleRoleFieldName, Resources.CAD_VehicleRoles, _formContext.CadCodedValueSource.VehicleRoleName, VehicleFormBindings.VehicleRoleBinding, formMode: formMode, defaultItemDataKey: "displayValue", defaults: defaults, restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        private IYearMonthFieldConfig CreateLicenseExpirationDateConfig()
        {
            // The allowed range is given as ISO 8601 durations, 100 years back and 100 years
            // forward.
            return CreateYearMonthFieldConfig(VehicleFormBindings.LicenseExpirationFieldName, Resources.CAD_ExpirationDate, VehicleFormBindings.LicenseExpirationBinding, formMode: FormMode.View, minOffset: "-P100Y", maxOffset: "P100Y");
        }

        private IChoiceFieldConfig CreateVehicleMakeConfig(FormIRFBehaviour irfBehaviour)
        {
            // Items show their "description" while the binding stores the make's "code".
            return CreateChoiceFieldConfig(VehicleFormBindings.VehicleMakeFieldName, Resources.CAD_VehicleMake, _formContext.CadCodedValueSource.VehicleMakeName, VehicleFormBindings.VehicleMakeBinding, CreateEntityChoiceBinding(VehicleFormBindings.VehicleMakeFieldName), formMode: FormMode.View, defaultItemDataKey: "description", restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        private IChoiceFieldConfig CreateVehicleColorConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateChoiceFieldConfig(VehicleFormBindings.VehiclePrimaryColorFieldName, Resources.CAD_VehicleColor, _formContext.CadCodedValueSource.VehicleColorName, VehicleFormBindings.VehiclePrimaryColorBinding, CreateEntityChoiceBinding(VehicleFormBindings.VehiclePrimaryColorFieldName), formMode: FormMode.View, defaultItemDataKey: "description", restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        private IChoiceFieldConfig CreateVehicleStyleConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateChoiceFieldConfig(VehicleFormBindings.VehicleStyleFieldName, Resources.CAD_VehicleStyle, _formContext.CadCodedValueSource.VehicleStyleName, VehicleFormBindings.VehicleStyleBinding, CreateEntityChoiceBinding(VehicleFormBindings.VehicleStyleFieldName), formMode: FormMode.View, defaultItemDataKey: "description", restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        private ITextFieldConfig CreateVehicleVinConfig()
        {
            return CreateTextFieldConfig(VehicleFormBindings.VehicleVinFieldName, Resources.CAD_VehicleVin, VehicleFormBindings.VehicleVinBinding, CreateEntitySimpleBinding(VehicleFormBindings.VehicleVinFieldName), formMode: FormMode.View, subType: TextFieldTypeVariant.Standard);
        }

        private ITextFieldConfig CreateVehicleOwnerConfig()
        {
            return CreateTextFieldConfig(VehicleFormBindings.VehicleOwnerFieldName, Resources.CAD_VehicleOwner, VehicleFormBindings.VehicleOwnerBinding, CreateEntitySimpleBinding(VehicleFormBindings.VehicleOwnerFieldName), formMode: FormMode.View, subType: TextFieldTypeVariant.Standard);
        }

        private ITextFieldConfig CreateVehicleCommentConfig()
        {
            return CreateTextFieldConfig(VehicleFormBindings.VehicleAdditionalDetailsFieldName, Resources.CAD_AdditionalDetails, VehicleFormBindings.VehicleAdditionalDetailsBinding, CreateEntitySimpleBinding(VehicleFormBindings.VehicleAdditionalDetailsFieldName), formMode: FormMode.View, subType: TextFieldTypeVariant.LongForm);
        }

        private ITextFieldConfig CreateLicensePlateConfig()
        {
            return CreateTextFieldConfig(VehicleFormBindings.LicensePlateFieldName, Resources.CAD_LicensePlate, VehicleFormBindings.LicensePlateBinding, CreateEntitySimpleBinding(VehicleFormBindings.LicensePlateFieldName), formMode: FormMode.View, subType: TextFieldTypeVariant.Standard);
        }

        private IChoiceFieldConfig CreateLicensePlateTypeConfig(FormIRFBehaviour irfBehaviour)
        {
            // Prefills from the provisioned default license type key;
            // Provisioning.Defaults.Vehicle is read without null checks, so it must be present
            // when this runs.
            return CreateChoiceFieldConfig(VehicleFormBindings.LicensePlateTypeFieldName, Resources.CAD_LicensePlateType, _formContext.CadCodedValueSource.VehicleLicensePlateTypeName, VehicleFormBindings.LicensePlateTypeBinding, CreateEntityChoiceBinding(VehicleFormBindings.LicensePlateTypeFieldName), irfBehaviour.Provisioning.Defaults.Vehicle.DefaultLicenseTypeKey, FormMode.View, "description", CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        private IChoiceFieldConfig CreateLicensePlateStateConfig(FormIRFBehaviour irfBehaviour)
        {
            // Prefills from the provisioned default license state key and, unlike the other
            // choices, applies no agency restriction.
            return CreateChoiceFieldConfig(VehicleFormBindings.LicensePlateStateFieldName, Resources.CAD_LicensePlateState, _formContext.CadCodedValueSource.VehicleLicensePlateStateName, VehicleFormBindings.LicensePlateStateBinding, CreateEntityChoiceBinding(VehicleFormBindings.LicensePlateStateFieldName), irfBehaviour.Provisioning.Defaults.Vehicle.DefaultLicenseStateKey, FormMode.View, "description", restriction: null);
        }
    }
}

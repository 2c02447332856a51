/*
 * Assembles the configuration for an involved-person form on an incident and turns it into a live
 * PersonForm. CreatePersonForm builds an edit-incident behaviour and yields a flat list of
 * top-level field configs: a hidden key, run search, role and two record groups. It hands that
 * list to the field factory, then loads defaults and, if given, a subject. The two record groups
 * build their own child fields eagerly from further iterator methods. Entity bindings come from
 * the person spec in the form context, which the Spec property reads afresh each time a config is
 * built.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    /// <summary>
    /// Builds the person form of an incident from its field configurations.
    /// </summary>
    public class PersonFormFactory : BaseMasterEntityFormFactory, IPersonFormFactoryInternal
    {
        /// <summary>
        /// Supplies calculation behaviours; only the age field uses it, to derive age from date of
        /// birth.
        /// </summary>
        private readonly ICalculationFactory _calculationFactory;

        /// <summary>
        /// The form and field contexts are handed to the base constructor; only the calculation
        /// factory is kept here.
        /// </summary>
        public PersonFormFactory(ICadFormContextInternal formContext,
            IFieldContext fieldContext,
            ICalculationFactory calculationFactory)
            : base(formContext, fieldContext)
        {
            _calculationFactory = calculationFactory;
        }

        /// <summary>
        /// Builds a ready-to-use person form for the incident. With no subject the form starts from
        /// defaults only; with a subject, the subject's data is loaded after the defaults.
        /// </summary>
        public ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, Subject subject = null)
        {
            // The edit-incident behaviour carries the incident's agency key and provisioning,
            // which the role, race, sex, build and licence-state configs read; it is also passed
            // to the form itself.
            var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);

            // The config list is lazy, so nothing is built until CreateFields enumerates it below;
            // the run search mode depends only on whether a subject was passed.
            var fieldConfigs = CreatePersonFields(irfBehaviour, subject != null ? RunSearchMode.Edit : RunSearchMode.New);

            var logger = _fieldContext.LoggerFactory.CreateLogger<PersonForm>();

            // The incident is described as the master record of this form, using the same resource
            // text for both name and label.
            var master = new IdentifiableSpec
                             {
                                 Name = Resources.CAD_Incident,
                                 Label = Resources.CAD_Incident
                             };

            // Enumerating here runs each config method in yield order, which is the order the
            // fields take; the record groups also build their children at this point.
            var fields = _fieldFactory.CreateFields(fieldConfigs);

            var personForm = new PersonForm(logger, _formContext, irfBehaviour, master, fields);

            // Defaults go in first; when a subject is given, LoadFromDto runs afterwards, so it is
            // the later of the two calls on every field.
            personForm.LoadDefaultValue();

            if (subject != null)
                personForm.LoadFromDto(subject);

            return personForm;
        }

        /// <summary>
        /// Top-level fields are a hidden key, the run search field, the role picker and the two
        /// record groups. The hidden key and the personalInfo group's address key are both named
        /// key but sit in different parents.
        /// </summary>
        private IEnumerable<IFieldConfig> CreatePersonFields(
            FormIRFBehaviour irfBehaviour,
            RunSearchMode searchMode)
        {
            yield return CreateIdConfig();

            yield return CreateRunSearchConfig(searchMode);

            yield return CreateSubjectRoleConfig(irfBehaviour);

            yield return CreatePersonalInfoConfig(irfBehaviour);
            yield return CreateAdditionalInfoConfig(irfBehaviour);
        }

        private IFieldConfig CreatePersonalInfoConfig(FormIRFBehaviour irfBehaviour)
        {
            // The group is always Required and uses record bindings at both the data and entity
            // level; its children are created when this config is built, not later.
            return new RecordFieldConfig
            {
                Name = "personalInfo",
                StaticLabel = Resources.CAD_PersonalInfo,
                StaticMode = FormMode.Required,
                DataBinding = new RecordBinding(),
                EntityBinding = new RecordBinding(),
                ChildFields = _fieldFactory.CreateFields(CreatePersonalInfoFieldConfigs(irfBehaviour))
            };
        }

        private IFieldConfig CreateAdditionalInfoConfig(FormIRFBehaviour irfBehaviour)
        {
            // Same shape as the personal info group; together the two split the person into
            // identity and contact details versus physical description.
            return new RecordFieldConfig
            {
                Name = "additionalInfo",
                StaticLabel = Resources.CAD_AdditionalInfo,
                StaticMode = FormMode.Required,
                DataBinding = new RecordBinding(),
                EntityBinding = new RecordBinding(),
                ChildFields = _fieldFactory.CreateFields(CreateAdditionalInfoFieldConfigs(irfBehaviour))
            };
        }

        /// <summary>
        /// Yield order is display order within personalInfo: name, address key and address,
        /// callback number, then licence number and state.
        /// </summary>
        private IEnumerable<IFieldConfig> CreatePersonalInfoFieldConfigs(FormIRFBehaviour irfBehaviour)
        {
            yield return CreateFirstNameConfig();
            yield return CreateMiddleNameConfig();
            yield return CreateLastNameConfig();

            yield return CreateAddressIdConfig();
            yield return CreateAddressConfig();

            yield return CreateCallbackNumberConfig();

            yield return CreateDriverLicenseConfig();
            yield return CreateDriversLicenseStateConfig(irfBehaviour);
        }

        /// <summary>
        /// Date of birth and age must stay in the same record, since each refers to the other
        /// through a sibling path starting with ../.
        /// </summary>
        private IEnumerable<IFieldConfig> CreateAdditionalInfoFieldConfigs(FormIRFBehaviour irfBehaviour)
        {
            yield return CreateDateOfBirthConfig();
            yield return CreateAgeConfig();

            yield return CreateRaceConfig(irfBehaviour);
            yield return CreateSexConfig(irfBehaviour);
            yield return CreateHeightConfig();
            yield return CreateBuildConfig(irfBehaviour);

            yield return CreateAdditionalDetailsConfig();
        }

        private ITextFieldConfig CreateIdConfig()
        {
            return CreateHiddenIdFieldConfig(name: "key",
                                             label: Resources.CAD_Key,
                                             dataBinding: PersonFormBindings.IdBinding);
        }

        /// <summary>
        /// Roles allow several selections, are required, and are limited to codes of the incident's
        /// agency.
        /// </summary>
        private IMultiselectChoiceFieldConfig CreateSubjectRoleConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateMultiSelectChoiceFieldConfig(name: "roleKey",
                                                      label: Resources.CAD_Role,
                                                      codeTable: _formContext.CadCodedValueSource.SubjectRolesName,
                                                      binding: PersonFormBindings.SubjectRoleBinding,
                                                      formMode: FormMode.Required,
                                                      primaryDisplay: "displayValue",
                                                      restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        /// <summary>
        /// Spec may be null when no spec is available; the null then flows into the entity binding
        /// for first, middle and last name alike.
        /// </summary>
        private ITextFieldConfig CreateFirstNameConfig()
        {
            return CreateTextFieldConfig(name: "firstName",
                                         label: Resources.CAD_FirstName,
                                         dataBinding: PersonFormBindings.FirstNameBinding,
                                         entityBinding: CreateEntitySimpleBinding(Spec?.FirstName));
        }

        private ITextFieldConfig CreateMiddleNameConfig()
        {
            return CreateTextFieldConfig(name: "middleName",
                                         label: Resources.CAD_MiddleName,
                                         dataBinding: PersonFormBindings.MiddleNameBinding,
                                         entityBinding: CreateEntitySimpleBinding(Spec?.MiddleName));
        }

        private ITextFieldConfig CreateLastNameConfig()
        {
            return CreateTextFieldConfig(name: "lastName",
                                         label: Resources.CAD_LastName,
                                         dataBinding: PersonFormBindings.LastNameBinding,
                                         entityBinding: CreateEntitySimpleBinding(Spec?.LastName));
        }

        /// <summary>
        /// The maximum is the ISO 8601 zero-day duration rather than a fixed date. The calculation
        /// behaviour is given the sibling age path, pairing with the age field's own calculation
        /// back from date of birth.
        /// </summary>
        private IDateFieldConfig CreateDateOfBirthConfig()
        {
            return CreateDateFieldConfig(name: "dateOfBirthDate",
                                         label: Resources.CAD_DateOfBirth,
                                         dataBinding: PersonFormBindings.DateOfBirthBinding,
                                         entityBinding: CreateEntitySimpleBinding(Spec?.DateOfBirth),
                                         formMode: FormMode.Optional,
                                         maxValue: "P0D")
                .WithCalculationBehaviour(new DateOfBirthBehaviour(_formContext, agePath: "../age"));
        }

        /// <summary>
        /// Unlike the name fields, the entity binding uses a literal path rather than a member of
        /// the person spec.
        /// </summary>
        private ITextFieldConfig CreateCallbackNumberConfig()
        {
            return CreateTextFieldConfig(name: "phone",
                                         label: Resources.CAD_CallbackNumber,
                                         dataBinding: PersonFormBindings.CallbackNumberBinding,
                                         entityBinding: CreateEntitySimpleBinding("phone"));
        }

        /// <summary>
        /// Hidden key for the address, placed in personalInfo just before the address it
        /// identifies.
        /// </summary>
        private IFieldConfig CreateAddressIdConfig()
        {
            return CreateHiddenIdFieldConfig(name: "key",
                                             label: Resources.CAD_Key,
                                             dataBinding: PersonFormBindings.AddressIdBinding);
        }

        /// <summary>
        /// Each step of the spec chain may be null, in which case no entity binding is created and
        /// null is passed instead.
        /// </summary>
        private AddressFieldConfig CreateAddressConfig()
        {
            return CreateAddressConfig(name: "address",
                                       label: Resources.CAD_Address,
                                       dataBinding: PersonFormBindings.AddressBinding,
                                       entityBinding: Spec?.Locations?.Location?.Address?.CreateBinding());
        }

        private ITextFieldConfig CreateDriverLicenseConfig()
        {
            return CreateTextFieldConfig(name: "driverLicenseNumber",
                                         label: Resources.CAD_DriverLicense,
                                         dataBinding: PersonFormBindings.DriverLicenceBinding,
                                         entityBinding: CreateEntitySimpleBinding(Spec?.DriverLicenseNumber));
        }

        /// <summary>
        /// The state list reuses the vehicle plate state code table. The starting value comes from
        /// the provisioning's person defaults, falling back to an empty string when any part of
        /// that path is missing; unlike race, sex and build, no agency restriction is applied.
        /// </summary>
        private IChoiceFieldConfig CreateDriversLicenseStateConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateChoiceFieldConfig(name: "driverLicenseStateKey",
                                           label: Resources.CAD_DriverState,
                                           codeTable: _formContext.CadCodedValueSource.VehicleLicensePlateStateName,
                                           binding: PersonFormBindings.DriversLicenceStateBinding,
                                           entityBinding: CreateEntityChoiceBinding(Spec?.DriverLicenseState),
                                           defaultValue: irfBehaviour.Provisioning.Defaults?.Person?.DefaultDriverLicenseStateKey ?? string.Empty,
                                           formMode: FormMode.Optional,
                                           primaryDisplay: "description",
                                           restrictionParam: null);
        }

        /// <summary>
        /// Race uses its own field name as the entity binding path instead of a spec member, so
        /// renaming the field also changes that binding.
        /// </summary>
        private IChoiceFieldConfig CreateRaceConfig(FormIRFBehaviour irfBehaviour)
        {
            string raceName = "raceKey";
            return CreateChoiceFieldConfig(name: raceName,
                                           label: Resources.CAD_Race,
                                           codeTable: _formContext.CadCodedValueSource.PersonRaceName,
                                           binding: PersonFormBindings.RaceBinding,
                                           entityBinding: CreateEntityChoiceBinding(raceName),
                                           formMode: FormMode.Optional,
                                           primaryDisplay: "description",
                                           restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        /// <summary>
        /// Sex and build follow the same pattern: agency-restricted coded values shown by
        /// description, with entity bindings from the person spec.
        /// </summary>
        private IChoiceFieldConfig CreateSexConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateChoiceFieldConfig(name: "genderKey",
                                           label: Resources.CAD_Sex,
                                           codeTable: _formContext.CadCodedValueSource.PersonGenderName,
                                           binding: PersonFormBindings.SexBinding,
                                           entityBinding: CreateEntityChoiceBinding(Spec?.Gender),
                                           formMode: FormMode.Optional,
                                           primaryDisplay: "description",
                                           restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        /// <summary>
        /// Age is required and must be at least zero. Its value is calculated from the sibling date
        /// of birth under the OverwriteUnchanged policy, and its mode is also driven by date of
        /// birth through CadAgeModeBehaviour.
        /// </summary>
        private IIntegerFieldConfig CreateAgeConfig()
        {
            return CreateIntegerFieldConfig(name: "age",
                                            label: Resources.CAD_Age,
                                            dataBinding: PersonFormBindings.AgeBinding,
                                            entityBinding: CreateEntitySimpleBinding("age"),
                                            formMode: FormMode.Required,
                                            minValue: 0)
                .WithCalculationBehaviour(_calculationFactory.CreateCalculationBehaviour(new AgeFromDateOfBirthCalculatedValueSpec
                                                                                             {
                                                                                                 DateOfBirth = new ParameterSpec
                                                                                                                   {
                                                                                                                       Path = "../dateOfBirthDate"
                                                                                                                   },
                                                                                                 Overwrite = CalculatedValueOverwrite.Default
                                                                                             }))
                .WithModeBehaviour(new CadAgeModeBehaviour(_formContext, "../dateOfBirthDate"));
        }

        /// <summary>
        /// Height is stored against the inch unit key and bound to the spec as a range rather than
        /// a single value.
        /// </summary>
        private IMeasurementFieldConfig CreateHeightConfig()
        {
            return CreateMeasurementFieldConfig(name: "height",
                                                label: Resources.Cad_Height,
                                                dataBinding: PersonFormBindings.HeightBinding,
                                                variant: MeasurementFieldTypeVariant.HeightInInchesExact,
                                                entityBinding: CreateEntityRangeBinding(Spec?.Height),
                                                formMode: FormMode.Optional);
        }

        private IChoiceFieldConfig CreateBuildConfig(FormIRFBehaviour irfBehaviour)
        {
            return CreateChoiceFieldConfig(name: "buildKey",
                                           label: Resources.Cad_Build,
                                           codeTable: _formContext.CadCodedValueSource.PersonBuildName,
                                           binding: PersonFormBindings.BuildBinding,
                                           entityBinding: CreateEntityChoiceBinding(Spec?.Build),
                                           formMode: FormMode.Optional,
                                           primaryDisplay: "description",
                                           restrictionParam: CreateAgencyRestriction(irfBehaviour.AgencyKey));
        }

        /// <summary>
        /// Free-text comment shown as a multi-line area; it has only a data binding and no entity
        /// binding.
        /// </summary>
        private ITextFieldConfig CreateAdditionalDetailsConfig()
        {
            return CreateTextFieldConfig(name: "comment",
                                         label: Resources.CAD_AdditionalDetails,
                                         dataBinding: PersonFormBindings.AdditionalDetailsBinding,
                                         formMode: FormMode.Optional,
                                         variant: TextFieldTypeVariant.Multiline);
        }

        /// <summary>
        /// Read through the form context on every access, so configs built later see whichever spec
        /// is available at that time; null whenever any link in the chain is missing.
        /// </summary>
        private CadPersonSpec Spec => _formContext.SpecService.AvailableSpec?.CadEntities?.Person;
    }
}

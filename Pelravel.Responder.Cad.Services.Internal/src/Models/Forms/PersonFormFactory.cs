/*
 * Builds person forms for an incident. CreatePersonForm makes one edit-incident behaviour and
 * passes it to the field builders, which use its agency key and provisioning defaults, and then to
 * the form itself. CreatePersonFields lazily yields the top-level configs: a hidden id, a run
 * search, a subject role, and two view-mode record sections that hold the personal and additional
 * info fields. Every field binding comes from PersonFormBindings and points under "$.subjects[0]".
 * Defaults are loaded first, and an existing subject's values are applied after them. Date of
 * birth and age point at each other through relative sibling paths.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Generated = Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

/// <summary>
/// Defines a cad person form factory.
/// </summary>
public class PersonFormFactory : BaseMasterEntityFormFactory, IPersonFormFactoryInternal
{
    /// <summary>
    /// In the shown code, this is used only to build the age field's calculated-value behaviour.
    /// </summary>
    private readonly ICalculationFactory _calculationFactory;

    /// <inheritdoc />
    public PersonFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext, ICalculationFactory calculationFactory)
        : base(formContext, fieldContext, MasterEntity.Person)
    {
        _calculationFactory = calculationFactory;
    }

    /// <inheritdoc/>
    public ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, Generated.Subject? subject = null)
    {
        // A new behaviour is made on each call and tied to this incident. The same instance
        // reaches every config builder below and the form.
        var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);

        // A null subject means a new person, so search mode is Create; otherwise it is Edit. The
        // sequence comes from an iterator, so the configs are built only when CreateFields
        // enumerates it.
        var fieldConfigs =
            CreatePersonFields(
                irfBehaviour,
                subject == null ? RunSearchMode.Create : RunSearchMode.Edit);
        
        // The form's name and label both use the incident resource string, and its children are
        // the fields built from the configs above.
        var personForm = new PersonForm(
            _fieldContext.LoggerFactory.CreateLogger<PersonForm>(),
            _formContext,
            irfBehaviour,
            new IdentifiableSpec
            {
                Name = Resources.CAD_Incident,
                Label = Resources.CAD_Incident,
            },
            _fieldFactory.CreateFields(fieldConfigs));

        // Defaults must be loaded before LoadFromDto so the subject's values are applied over
        // them. For example, the licence state starts as the provisioning default and is then set
        // by the subject.
        personForm.LoadDefaultValue();
        
        if (subject != null)
        {
            personForm.LoadFromDto(subject);
        }

        return personForm;
    }

    /// <summary>
    /// The order of these yields sets the order of the top-level fields.
    /// </summary>
    private IEnumerable<IFieldConfig> CreatePersonFields(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode)
    {
        // Run Search Section

        yield return CreateIdConfig();

        // Receives the Create or Edit mode chosen in CreatePersonForm.
        yield return CreateRunSearchConfig(searchMode);

        // Relationship Section (Subject Role)
        yield return CreateSubjectRoleConfig(irfBehaviour);

        // Personal Info Section
        yield return CreatePersonalInfoConfig(irfBehaviour);

        // Additional Info Section
        yield return CreateAdditionalInfoConfig(irfBehaviour);
    }

    /// <summary>
    /// This is a section container in View mode. Its data and entity bindings are RecordBindings
    /// built with no settings, and its children carry full root paths such as
    /// "$.subjects[0].person.firstName".
    /// </summary>
    private IFieldConfig CreatePersonalInfoConfig(FormIRFBehaviour irfBehaviour) => new RecordFieldConfig
    {
        Name = PersonFormBindings.PersonalInfoSectionName,
        StaticLabel = Resources.CAD_PersonalInfo,
        StaticMode = FormMode.View,
        DataBinding = new RecordBinding(),
        EntityBinding = new RecordBinding(),
        ChildFields = _fieldFactory.CreateFields(CreatePersonalInfoFieldConfigs(irfBehaviour)),
    };

    /// <summary>
    /// Same shape as the personal info section, holding the additional info children.
    /// </summary>
    private IFieldConfig CreateAdditionalInfoConfig(FormIRFBehaviour irfBehaviour) => new RecordFieldConfig
    {
        Name = PersonFormBindings.AdditionalInfoSectionName,
        StaticLabel = Resources.CAD_AdditionalInfo,
        StaticMode = FormMode.View,
        DataBinding = new RecordBinding(),
        EntityBinding = new RecordBinding(),
        ChildFields = _fieldFactory.CreateFields(CreateAdditionalInfoFieldConfigs(irfBehaviour)),
    };

    /// <summary>
    /// The order of these yields sets the order of fields within the personal info section.
    /// </summary>
    private IEnumerable<IFieldConfig> CreatePersonalInfoFieldConfigs(FormIRFBehaviour irfBehaviour)
    {
        yield return CreateFirstNameConfig();
        yield return CreateMiddleNameConfig();
        yield return CreateLastNameConfig();
        // This hidden field reuses the name "key", as the top-level id does, but it lives in a
        // different section. ToLocationPath turns it into "$.subjects[0].person.address[0].key".
        yield return CreateAddressIdConfig();
        // Address parts resolve through ToAddressPath. For example, "city" becomes
        // ToLocationPath("address") + ".city", which is
        // "$.subjects[0].person.address[0].address.city".
        yield return CreateAddressConfig();
        yield return CreateCallbackNumberConfig();
        yield return CreateDriverLicenseConfig();
        yield return CreateDriversLicenseStateConfig(irfBehaviour);
    }

    /// <summary>
    /// Date of birth and age are siblings here, which the relative "../" paths in their behaviours
    /// depend on.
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

    #region Field Configurations
    
    /// <summary>
    /// Hidden top-level id bound to "$.subjects[0].key".
    /// </summary>
    private ITextFieldConfig CreateIdConfig() =>
        CreateHiddenIdFieldConfig(
            PersonFormBindings.IdFieldName,
            Resources.CAD_Key,
            PersonFormBindings.IdBinding);

    /// <summary>
    /// Multiselect role choices come from the subject roles coded list and are limited to the
    /// incident's agency. The binding is "$.subjects[0].roleKey" with code binding "id", so it sits
    /// on the subject rather than on the person.
    /// </summary>
    private IMultiselectChoiceFieldConfig CreateSubjectRoleConfig(FormIRFBehaviour irfBehaviour) => CreateMultiSelectChoiceFieldConfig(
        PersonFormBindings.SubjectRoleFieldName,
        Resources.CAD_Role,
        _formContext.CadCodedValueSource.SubjectRolesName,
        PersonFormBindings.SubjectRoleBinding,
        null,
        default,
        "displayValue",
        restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey)
    );
    
    /// <summary>
    /// Editable text field bound to "$.subjects[0].person.firstName", with an entity binding built
    /// from the same field name. The middle and last name fields follow the same pattern.
    /// </summary>
    private ITextFieldConfig CreateFirstNameConfig() => CreateTextFieldConfig(
        PersonFormBindings.FirstNameFieldName,
        Resources.CAD_FirstName,
        PersonFormBindings.FirstNameBinding,
        CreateEntitySimpleBinding(PersonFormBindings.FirstNameFieldName),
        FormMode.Edit);

    private ITextFieldConfig CreateMiddleNameConfig() => CreateTextFieldConfig(
        PersonFormBindings.MiddleNameFieldName,
        Resources.CAD_MiddleName,
        PersonFormBindings.MiddleNameBinding,
        CreateEntitySimpleBinding(PersonFormBindings.MiddleNameFieldName),
        FormMode.Edit);

    private ITextFieldConfig CreateLastNameConfig() => CreateTextFieldConfig(
        PersonFormBindings.LastNameFieldName,
        Resources.CAD_LastName,
        PersonFormBindings.LastNameBinding,
        CreateEntitySimpleBinding(PersonFormBindings.LastNameFieldName),
        FormMode.Edit);
    
    /// <summary>
    /// The zone offset "P0D" is an ISO 8601 zero-day duration. The calculation behaviour targets
    /// "../age", which is the sibling age field in the same section.
    /// </summary>
    private IDateFieldConfig CreateDateOfBirthConfig() => CreateDateFieldConfig(
            PersonFormBindings.DateOfBirthFieldName,
        Resources.CAD_DateOfBirth,
        PersonFormBindings.DateOfBirthBinding,
                   CreateEntitySimpleBinding(PersonFormBindings.DateOfBirthFieldName),
                   FormMode.Edit,
                   timeZoneOffset: "P0D")
               .WithCalculationBehaviour(
                   new DateOfBirthBehaviour(_formContext, PersonFormBindings.RelativeAgePath));
    
    /// <summary>
    /// The callback number is stored at "$.subjects[0].person.phone".
    /// </summary>
    private ITextFieldConfig CreateCallbackNumberConfig() => CreateTextFieldConfig(
        PersonFormBindings.CallbackNumberFieldName,
        Resources.CAD_CallbackNumber,
        PersonFormBindings.CallbackNumberBinding,
        CreateEntitySimpleBinding(PersonFormBindings.CallbackNumberFieldName),
        FormMode.Edit);

    private IFieldConfig CreateAddressIdConfig() =>
        CreateHiddenIdFieldConfig(
            PersonFormBindings.IdFieldName,
            Resources.CAD_Key,
            PersonFormBindings.AddressIdBinding);
    
    /// <summary>
    /// Uses the address binding with no entity binding and is editable.
    /// </summary>
    private AddressFieldConfig CreateAddressConfig() => CreateAddressConfig(
        PersonFormBindings.AddressFieldName,
        Resources.CAD_Address,
        PersonFormBindings.AddressBinding,
        mode: FormMode.Edit
    );
    
    private ITextFieldConfig CreateDriverLicenseConfig() => CreateTextFieldConfig(
        PersonFormBindings.DriverLicenseFieldName,
        Resources.CAD_DriverLicense,
        PersonFormBindings.DriverLicenceBinding,
        CreateEntitySimpleBinding(PersonFormBindings.DriverLicenseFieldName),
        FormMode.Edit);
    
    /// <summary>
    /// Licence state choices come from the vehicle licence plate state list. The default falls back
    /// to an empty string when the provisioning Defaults, Person or key is null. Unlike race, sex
    /// and build, this field has no agency restriction.
    /// </summary>
    private IChoiceFieldConfig CreateDriversLicenseStateConfig(FormIRFBehaviour irfBehaviour) => CreateChoiceFieldConfig(
        PersonFormBindings.DriversLicenseStateFieldName,
        Resources.CAD_DriverState,
        _formContext.CadCodedValueSource.VehicleLicensePlateStateName,
        PersonFormBindings.DriversLicenceStateBinding,
        CreateEntityChoiceBinding(PersonFormBindings.DriversLicenseStateFieldName),
        irfBehaviour.Provisioning.Defaults?.Person?.DefaultDriverLicenseStateKey ?? string.Empty);

    /// <summary>
    /// Race choices are limited to the incident's agency and bound to
    /// "$.subjects[0].person.raceKey" with code "id".
    /// </summary>
    private IChoiceFieldConfig CreateRaceConfig(FormIRFBehaviour irfBehaviour) => CreateChoiceFieldConfig(
        PersonFormBindings.RaceFieldName,
        Resources.CAD_Race,
        _formContext.CadCodedValueSource.PersonRaceName,
        PersonFormBindings.RaceBinding,
        CreateEntityChoiceBinding(PersonFormBindings.RaceFieldName),
        restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));

    /// <summary>
    /// Sex choices use the gender coded list, stored at "person.genderKey" under the first subject.
    /// </summary>
    private IChoiceFieldConfig CreateSexConfig(FormIRFBehaviour irfBehaviour) => CreateChoiceFieldConfig(
        PersonFormBindings.SexFieldName,
        Resources.CAD_Sex,
        _formContext.CadCodedValueSource.PersonGenderName,
        PersonFormBindings.SexBinding,
        CreateEntityChoiceBinding(PersonFormBindings.SexFieldName),
        restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));

    /// <summary>
    /// Integer field in View mode with a minimum of 0. Its value is calculated from
    /// "../dateOfBirth" with the Empty and Unmodified overwrite flags combined. A mode behaviour
    /// reads the same path, which pairs this field with the date of birth field's "../age"
    /// behaviour.
    /// </summary>
    private IIntegerFieldConfig CreateAgeConfig() => CreateIntegerFieldConfig(
                PersonFormBindings.AgeFieldName,
                Resources.CAD_Age,
                PersonFormBindings.AgeBinding,
                CreateEntitySimpleBinding(PersonFormBindings.AgeFieldName),
                FormMode.View,
                minimum: 0)
            .WithCalculationBehaviour(
                _calculationFactory.CreateCalculationBehaviour(new AgeFromDateOfBirthCalculatedValueSpec
                {
                    DateOfBirth = new ParameterSpec
                    {
                        Path = PersonFormBindings.RelativeDateOfBirthPath,
                    },
                    Overwrite = CalculatedValueOverwrite.Empty | CalculatedValueOverwrite.Unmodified
                })
            )
            .WithModeBehaviour(
                new CadAgeModeBehaviour(_formContext, PersonFormBindings.RelativeDateOfBirthPath)
            );
    
    /// <summary>
    /// Measurement field whose range binding sets only ExactOrMinPath,
    /// "$.subjects[0].person.height". No entity binding or mode is passed.
    /// </summary>
    private IMeasurementFieldConfig CreateHeightConfig() => CreateMeasurementFieldConfig(
        PersonFormBindings.HeightFieldName,
        Resources.Cad_Height,
        PersonFormBindings.HeightBinding);
    
    /// <summary>
    /// Build choices are limited to the incident's agency and stored at "person.buildKey".
    /// </summary>
    private IChoiceFieldConfig CreateBuildConfig(FormIRFBehaviour irfBehaviour) => CreateChoiceFieldConfig(
        PersonFormBindings.BuildFieldName,
        Resources.Cad_Build,
        _formContext.CadCodedValueSource.PersonBuildName,
        PersonFormBindings.BuildBinding,
        CreateEntityChoiceBinding(PersonFormBindings.BuildFieldName),
        restriction: CreateAgencyRestriction(irfBehaviour.AgencyKey));

    /// <summary>
    /// Multiline text bound to "$.subjects[0].person.comment". Unlike the name fields, it is given
    /// no entity binding and no mode argument.
    /// </summary>
    private ITextFieldConfig CreateAdditionalDetailsConfig() => CreateTextFieldConfig(
        PersonFormBindings.AdditionalDetailsFieldName,
        Resources.CAD_AdditionalDetails,
        PersonFormBindings.AdditionalDetailsBinding,
        variant: TextFieldTypeVariant.Multiline);
    
    #endregion
}

/*
 * Assembles the book-on form. A lazy sequence of eight field configs is turned into fields by the
 * field factory, wrapped in CadBookOnForm and loaded with defaults. Each config comes from a
 * base-class helper and is then chained with validators, calculation and mode behaviours. Sector
 * and beat depend on whether the unit's agency has an active plan. With a plan, they are filtered
 * and validated against that plan and the coverage area; without one, they are restricted to the
 * agency's own codes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class CadBookOnFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext)
    : BaseFormFactory(formContext, fieldContext), ICadBookOnFormFactory
{
    public ICadBookOnForm CreateCadBookOnForm()
    {
        // The logger is typed to CadBookOnForm, not the factory, so the form's logs carry the
        // form's category.
        var logger = _fieldContext.LoggerFactory.CreateLogger<CadBookOnForm>();

        var specification = new IdentifiableSpec
        {
            Name = "BookOn",
            Label = "BookOn"
        };

        var fieldConfigs = CreateBookOnFields();
        var fields = _fieldFactory.CreateFields(fieldConfigs);

        // No behaviours are passed, so the form's optional behaviours parameter stays null.
        var form = new CadBookOnForm(logger, _formContext, specification, fields);

        // Defaults are loaded here, after all fields exist, so the caller receives a form that has
        // already been through that step.
        form.LoadDefaultValue();

        return form;
    }

    /// <summary>
    /// An iterator: no config is built until the sequence is enumerated, and each enumeration
    /// builds every config again, including fresh active-plan lookups. The yield order is the order
    /// in which configs reach CreateFields.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateBookOnFields()
    {
        yield return CreateHiddenIncidentFieldConfig();
        yield return CreateRoleFieldConfig();
        yield return CreateCallsignFieldConfig();
        yield return CreateVehicleIdFieldConfig();
        yield return CreateCoverageAreaFieldConfig();
        yield return CreateMonitorAreaFieldConfig();
        yield return CreateSectorFieldConfig();
        yield return CreateBeatFieldConfig();
    }

    private TextFieldConfig CreateHiddenIncidentFieldConfig()
    {
        // The name constant doubles as the label because the field is hidden by default.
        return CreateTextFieldConfig(
            CadBookOnFormBindings.IncidentFieldName,
            CadBookOnFormBindings.IncidentFieldName,
            CadBookOnFormBindings.IncidentBinding,
            formMode: FormMode.Hidden
        );
    }

    private ChoiceFieldConfig CreateRoleFieldConfig()
    {
        return CreateChoiceFieldConfig(
            CadBookOnFormBindings.RoleFieldName,
            Resources.CAD_Role,
            _formContext.CadCodedValueSource.RoleName,
            CadBookOnFormBindings.RoleBinding
        );
    }

    private TextFieldConfig CreateCallsignFieldConfig()
    {
        // WithModeBehaviour assigns ModeBehaviour on the returned config, overwriting any mode
        // behaviour set before it.
        return CreateTextFieldConfig(
            CadBookOnFormBindings.CallsignFieldName,
            Resources.CAD_UnitNumber,
            CadBookOnFormBindings.CallsignBinding
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Optional));
    }

    private ChoiceFieldConfig CreateVehicleIdFieldConfig()
    {
        // Passes FormMode.Editable and "code" positionally after two nulls, then a mode behaviour
        // built with Editable, whereas the callsign field uses Enabled.
        return CreateChoiceFieldConfig(
            CadBookOnFormBindings.VehicleIdFieldName,
            Resources.CAD_VehicleId,
            _formContext.CadCodedValueSource.VehicleName,
            CadBookOnFormBindings.VehicleIdBinding,
            null,
            null,
            FormMode.Optional,
            "code"
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Optional));
    }

    private MultiselectChoiceFieldConfig CreateCoverageAreaFieldConfig()
    {
        // Area choices are restricted by the unit's agency key, which is read again for the
        // calculation behaviour. The three chained calls all act on and return the same config.
        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.CoverageAreaFieldName,
            Resources.CAD_CoverageArea,
            _formContext.CadCodedValueSource.TrustedAreaName,
            CadBookOnFormBindings.CoverageAreaBinding,
            null,
            FormMode.Optional,
            "code",
            null,
            CreateAreaRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        )
        .WithCalculationBehaviour(new MultiselectChoiceSingleValueBehaviour(_formContext.IdentityService.GetUnitAgencyKey()))
        .WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Optional));
    }

    private MultiselectChoiceFieldConfig CreateMonitorAreaFieldConfig()
    {
        // MonitorAreaValidator gets the relative coverage-area path so it can reach the sibling
        // field. WithValidation adds it after any validators the helper set.
        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.MonitorAreaFieldName,
            Resources.CAD_MonitorArea,
            _formContext.CadCodedValueSource.TrustedAreaName,
            CadBookOnFormBindings.MonitorAreaBinding,
            null,
            FormMode.Optional,
            "code"
        ).WithValidation(new MonitorAreaValidator(
            _formContext,
            CadBookOnFormBindings.RelativeCoverageAreaFieldPath)
        );
    }

    private IFieldConfig CreateSectorFieldConfig()
    {
        // Null means the agency has no active plan, and the agency-restricted branch below is used
        // instead.
        var activePlan = TryGetAgencyActivePlan();
        if (activePlan is not null)
        {
            // The sector filter depends only on the coverage-area field, which it names by field
            // name rather than by path.
            var filter = new ActivePlanDependentSectorFilter<IInternalMultiselectChoiceField>(
                activePlan,
                CadBookOnFormBindings.CoverageAreaFieldName,
                clearInvalidValues: false
            );

            return CreateActivePlanDependentMultiSelectChoiceFieldConfig(
                CadBookOnFormBindings.SectorFieldName,
                Resources.CAD_Sector,
                _formContext.CadCodedValueSource.SectorName,
                CadBookOnFormBindings.SectorBinding,
                filter
            )
            .WithValidation(
                new ActivePlanSectorValidator(
                    activePlan,
                    _formContext,
                    CadBookOnFormBindings.CoverageAreaFieldName)
            )
            .WithModeBehaviour(new BookOnHiddenWhenNoValidActivePlanCodesBehaviour(
                activePlan,
                keyExtractor: j => j.SectorKey,
                initialState: FormMode.Optional)
            );
        }

        // Without a plan, choices are limited by an agency restriction and hidden by an
        // agency-codes behaviour, both given the same unit agency key.
        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.SectorFieldName,
            Resources.CAD_Sector,
            _formContext.CadCodedValueSource.SectorName,
            CadBookOnFormBindings.SectorBinding,
            restrictionParam: CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        ).WithModeBehaviour(new BookOnHiddenWhenNoValidAgencyCodesBehaviour(
            _formContext.IdentityService.GetUnitAgencyKey(),
            FormMode.Optional)
        );
    }

    private IFieldConfig CreateBeatFieldConfig()
    {
        // The plan is fetched again rather than shared with the sector field, so the two fields
        // see whatever the service returns at each call.
        var activePlan = TryGetAgencyActivePlan();
        if (activePlan is not null)
        {
            // Unlike the sector filter, the beat filter takes both the coverage-area and sector
            // field names; the validator below takes the same two.
            var filter = new ActivePlanDependentBeatFilter<IInternalMultiselectChoiceField, IInternalMultiselectChoiceField>(
                activePlan,
                CadBookOnFormBindings.CoverageAreaFieldName,
                CadBookOnFormBindings.SectorFieldName,
                clearInvalidValues: false
            );

            return CreateActivePlanDependentMultiSelectChoiceFieldConfig(
                CadBookOnFormBindings.BeatFieldName,
                Resources.CAD_Beat,
                _formContext.CadCodedValueSource.BeatName,
                CadBookOnFormBindings.BeatBinding,
                filter
            )
            .WithValidation(
                new ActivePlanBeatValidator(
                    activePlan,
                    _formContext,
                    CadBookOnFormBindings.CoverageAreaFieldName,
                    CadBookOnFormBindings.SectorFieldName
                )
            )
            .WithModeBehaviour(new BookOnHiddenWhenNoValidActivePlanCodesBehaviour(
                activePlan,
                keyExtractor: j => j.BeatKey,
                initialState: FormMode.Optional)
            );
        }

        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.BeatFieldName,
            Resources.CAD_Beat,
            _formContext.CadCodedValueSource.BeatName,
            CadBookOnFormBindings.BeatBinding,
            restrictionParam: CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        ).WithModeBehaviour(new BookOnHiddenWhenNoValidAgencyCodesBehaviour(
            _formContext.IdentityService.GetUnitAgencyKey(),
            FormMode.Optional)
        );
    }

    /// <summary>
    /// Reads the unit's agency key and returns the plan the active-plans service holds for it, or
    /// null when there is none. Both lookups run on every call, with no caching here.
    /// </summary>
    private ActivePlan? TryGetAgencyActivePlan()
    {
        var agencyKey = _formContext.IdentityService.GetUnitAgencyKey();
        return _formContext.ActivePlansService.GetPlanForAgency(agencyKey);
    }
}

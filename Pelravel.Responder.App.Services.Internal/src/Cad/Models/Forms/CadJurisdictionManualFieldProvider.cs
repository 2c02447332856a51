/*
 * Builds the three manual jurisdiction choice fields, area, sector and beat, for one agency. The
 * unit's own agency is used when no agency is given. The area is editable and limited to the
 * agency's codes. Sector and beat are each built one of two ways. If the agency has an active
 * plan, their choices are filtered by the plan and by the values already picked in "CadAreaKey",
 * plus "CadSectorKey" for beat, and they are hidden when the plan has no valid codes. Otherwise
 * they are limited to the agency's codes and hidden when the agency has none.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class CadJurisdictionManualFieldProvider : BaseFormFactory, ICadJurisdictionManualFieldProvider
{
    public CadJurisdictionManualFieldProvider(ICadFormContextInternal formContext, IFieldContext fieldContext) : base(
        formContext, fieldContext)
    {
    }

    private string DefaultAgencyKey()
    {
        return _formContext.IdentityService.GetUnitAgencyKey();
    }

    /// <summary>
    /// This is an iterator, so nothing runs until it is enumerated. The default agency is looked up
    /// only then, and again on every enumeration. The configs always come out in the order area,
    /// sector, beat.
    /// </summary>
    public IEnumerable<IInternalField> GetFields(string agencyKey = null)
    {
        return _fieldFactory.CreateFields(GetConfigs(agencyKey));
    }

    private IEnumerable<IFieldConfig> GetConfigs(string? agencyKey)
    {
        agencyKey ??= DefaultAgencyKey();

        yield return CreateCoverageAreaFieldConfig(agencyKey);
        yield return CreateSectorFieldConfig(agencyKey);
        yield return CreateBeatFieldConfig(agencyKey);
    }

    private ChoiceFieldConfig CreateCoverageAreaFieldConfig(string agencyKey)
    {
        // Area is the only field that gets a default key and FormMode.Edit. Sector and beat pass
        // null and ReadOnly.
        var trustedAreaName = _formContext.CadCodedValueSource.TrustedAreaName;
        var defaultAreaKey = GetDefaultCadAreaKey();

        // Area binds its choice by "code", while sector and beat bind by "displayValue".
        return CreateChoiceFieldConfig(
            "CadAreaKey", Resources.CAD_Area, trustedAreaName,
            AddressFieldManualInputFormBindings.CoverageAreaBinding,
            null, defaultAreaKey, FormMode.Optional, "code",
            CreateAreaRestriction(agencyKey));
    }

    private IFieldConfig CreateSectorFieldConfig(string agencyKey)
    {
        // Sector and beat each look up the active plan on their own. The choice between a
        // plan-based field and an agency-based field is made when the config is built.
        var activePlan = _formContext.ActivePlansService.GetPlanForAgency(agencyKey);

        if (activePlan != null)
        {
            HiddenWhenNoValidActivePlanCodesBehaviour hideOnNoActivePlans =
                new(activePlan, j => j.SectorKey);

            // The filter reads the field named "CadAreaKey", so renaming the area field breaks the
            // link unless this string changes too.
            return CreateActivePlanDependentChoiceFieldConfig(
                    "CadSectorKey", Resources.CAD_Sector,
                    _formContext.CadCodedValueSource.SectorName, AddressFieldManualInputFormBindings.SectorBinding,
                    new ActivePlanDependentSectorFilter<IInternalChoiceField>(activePlan, "CadAreaKey", true),
                    null, FormMode.ReadOnly, "displayValue", null, null)
                .WithModeBehaviour(hideOnNoActivePlans);
        }

        // Without an active plan, the options are limited to the agency's codes instead.
        HiddenWhenNoValidAgencyKeyCodesBehaviour hideOnNoAgencyCodes = new(agencyKey);

        return CreateChoiceFieldConfig(
                "CadSectorKey", Resources.CAD_Sector,
                _formContext.CadCodedValueSource.SectorName, AddressFieldManualInputFormBindings.SectorBinding,
                null, null, FormMode.ReadOnly, "displayValue", CreateAgencyRestriction(agencyKey))
            .WithModeBehaviour(hideOnNoAgencyCodes);
    }

    private IFieldConfig CreateBeatFieldConfig(string agencyKey)
    {
        var activePlan = _formContext.ActivePlansService.GetPlanForAgency(agencyKey);

        if (activePlan != null)
        {
            HiddenWhenNoValidActivePlanCodesBehaviour hideOnNoActivePlans =
                new(activePlan, j => j.BeatKey);

            // Beat depends on both the area and the sector choice, so the names "CadAreaKey" and
            // "CadSectorKey" must match the other two configs.
            return CreateActivePlanDependentChoiceFieldConfig(
                    "CadBeatKey", Resources.CAD_Beat,
                    _formContext.CadCodedValueSource.BeatName, AddressFieldManualInputFormBindings.BeatBinding,
                    new ActivePlanDependentBeatFilter<IInternalChoiceField, IInternalChoiceField>(
                        activePlan, "CadAreaKey", "CadSectorKey", true),
                    null, FormMode.ReadOnly, "displayValue", null, null)
                .WithModeBehaviour(hideOnNoActivePlans);
        }

        HiddenWhenNoValidAgencyKeyCodesBehaviour hideOnNoAgencyCodes = new(agencyKey);

        // This is the same fallback as for sector: codes limited to the agency, and the field is
        // hidden when the agency has no codes.
        return CreateChoiceFieldConfig(
                "CadBeatKey", Resources.CAD_Beat,
                _formContext.CadCodedValueSource.BeatName, AddressFieldManualInputFormBindings.BeatBinding,
                null, null, FormMode.ReadOnly, "displayValue", CreateAgencyRestriction(agencyKey))
            .WithModeBehaviour(hideOnNoAgencyCodes);
    }
}

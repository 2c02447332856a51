/*
 * Builds the manual jurisdiction fields of an address: coverage area, sector and beat choice
 * fields, each limited to the codes of one agency. When no agency is given, that agency is the
 * current unit's. Area is a data-entry field with a default key, while sector and beat are
 * write-only, start with no value, and carry a mode behaviour tied to the same agency key.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadJurisdictionManualFieldProvider(
    ICadFormContextInternal formContext,
    IFieldContext fieldContext)
    : BaseFormFactory(formContext, fieldContext), ICadJurisdictionManualFieldProvider
{
    private string DefaultAgencyKey()
    {
        // The null-forgiving operator assumes the identity service always knows the unit's agency;
        // a null here would flow into every agency restriction below.
        return _formContext.IdentityService.GetUnitAgencyKey()!;
    }

    private IEnumerable<IFieldConfig> GetConfigs(string? agencyKey)
    {
        // Because this is an iterator, the default agency is looked up when enumeration starts,
        // not when GetConfigs is called, and again on each new enumeration. Configs come out in
        // the order area, sector, beat.
        agencyKey ??= DefaultAgencyKey();
        yield return CreateCoverageAreaFieldConfig(agencyKey);
        yield return CreateSectorFieldConfig(agencyKey);
        yield return CreateBeatFieldConfig(agencyKey);
    }

    private ChoiceFieldConfig CreateCoverageAreaFieldConfig(string agencyKey)
    {
        var defaultCoverageAreaName = _formContext.CadCodedValueSource.CoverageAreaName;
        // The default area key comes from the base factory; the area name from coded values is
        // passed as the field's source name.
        var defaultCoverageAreaKey = GetDefaultCadAreaKey();
        return CreateChoiceFieldConfig(
            "CadAreaKey",
            Resources.CAD_Area,
            defaultCoverageAreaName,
            AddressFieldManualInputFormBindings.CoverageAreaBinding,
            null,
            defaultCoverageAreaKey!,
            FormMode.DataEntry,
            "code",
            CreateAgencyRestriction(agencyKey));
    }

    private ChoiceFieldConfig CreateSectorFieldConfig(string agencyKey)
    {
        // Unlike the area field, it gets no default key, is write-only, and passes "displayValue"
        // where the area passes "code". Its added behaviour uses the same agency key as its
        // restriction.
        return CreateChoiceFieldConfig(
                "CadSectorKey",
                Resources.CAD_Sector,
                _formContext.CadCodedValueSource.SectorName,
                AddressFieldManualInputFormBindings.SectorBinding,
                null,
                null,
                FormMode.WriteOnly,
                "displayValue",
                CreateAgencyRestriction(agencyKey))
            .WithModeBehaviour(new HiddenWhenNoValidCodesBehaviour(agencyKey));
    }

    private ChoiceFieldConfig CreateBeatFieldConfig(string agencyKey)
    {
        // Same shape as the sector field; only the key, label, coded-value name and binding
        // differ.
        return CreateChoiceFieldConfig(
                "CadBeatKey",
                Resources.CAD_Beat,
                _formContext.CadCodedValueSource.BeatName,
                AddressFieldManualInputFormBindings.BeatBinding,
                null,
                null,
                FormMode.WriteOnly,
                "displayValue",
                CreateAgencyRestriction(agencyKey))
            .WithModeBehaviour(new HiddenWhenNoValidCodesBehaviour(agencyKey));
    }
}

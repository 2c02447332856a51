/*
 * Builds the book-on form from seven field configs in a fixed order, turns them into fields, and
 * then loads the form defaults. The field configs are the hidden incident key, role, callsign,
 * vehicle, coverage area, sector and beat. The choice lists come from the coded value source of
 * the shared form context. The three area lists are restricted to the unit's agency. Several
 * fields also get a mode behaviour, whose mode argument is set separately from each field's static
 * mode.
 */
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Properties;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadBookOnFormFactory : BaseFormFactory, ICadBookOnFormFactory
{
    public CadBookOnFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext)
        : base(formContext, fieldContext)
    {
    }

    public ICadBookOnForm CreateCadBookOnForm()
    {
        var logger = _fieldContext.LoggerFactory.CreateLogger<CadBookOnForm>();

        var identifiableId = new IdentifiableSpec
        {
            Name = "BookOn",
            Label = "BookOn"
        };

        // CreateBookOnFields is an iterator, so no config is built until the field factory
        // enumerates it.
        var children = CreateBookOnFields();
        var childrenFields = _fieldFactory.CreateFields(children);
        var form = new CadBookOnForm(logger, _formContext, identifiableId, childrenFields);
        // Defaults are loaded only after the form has been built from all of its children.
        form.LoadDefaultValue();
        return form;
    }

    /// <summary>
    /// The yield order gives the order of the form's children.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateBookOnFields()
    {
        // Kept in the form but hidden, so that the assigned incident key still travels through the
        // binding.
        yield return CreateHiddenIncidentFieldConfig();
        yield return CreateRoleFieldConfig();
        yield return CreateCallsignFieldConfig();
        yield return CreateVehicleIdFieldConfig();
        yield return CreateCoverageAreaFieldConfig();
        yield return CreateSectorFieldConfig();
        yield return CreateBeatFieldConfig();
    }

    private ITextFieldConfig CreateHiddenIncidentFieldConfig()
    {
        return CreateTextFieldConfig(
            name: CadBookOnFormBindings.IncidentFieldName,
            staticLabel: "assignedIncidentKey",
            CadBookOnFormBindings.IncidentBinding,
            null,
            staticMode: FormMode.Hidden,
            TextFieldTypeVariant.SingleLine
        );
    }

    private IFieldConfig CreateRoleFieldConfig()
    {
        // Role is optional and is labelled by "displayValue".
        return CreateChoiceFieldConfig(
             CadBookOnFormBindings.RoleFieldName, Resources.CAD_Role, _formContext.CadCodedValueSource.RoleName, CadBookOnFormBindings.RoleBinding,
             null, null, FormMode.Optional, "displayValue"
         );
    }

    private ITextFieldConfig CreateCallsignFieldConfig()
    {
        return CreateTextFieldConfig(
            name: CadBookOnFormBindings.CallsignFieldName,
            staticLabel: Resources.CAD_UnitNumber,
            CadBookOnFormBindings.CallsignBinding,
            null,
            staticMode: FormMode.Edit,
            TextFieldTypeVariant.SingleLine
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Optional));
    }

    private IFieldConfig CreateVehicleIdFieldConfig()
    {
        return CreateChoiceFieldConfig(
            CadBookOnFormBindings.VehicleIdFieldName,
            label: Resources.CAD_VehicleId,
            _formContext.CadCodedValueSource.VehicleName,
            CadBookOnFormBindings.VehicleIdBinding,
            null,
            null,
            FormMode.Edit,
            "code"
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Edit));
    }

    private IFieldConfig CreateCoverageAreaFieldConfig()
    {
        // Coverage area is labelled by "code", while sector and beat use "displayValue".
        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.CoverageAreaFieldName,
            Resources.CAD_CoverageArea,
            _formContext.CadCodedValueSource.CoverageAreaName,
            CadBookOnFormBindings.CoverageAreaBinding,
            null,
            FormMode.Edit,
            "code",
            restriction: CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        ).WithCalculationBehaviour(new MultiselectChoiceSingleValueBehaviour()
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Optional));
    }

    private IFieldConfig CreateSectorFieldConfig()
    {
        return CreateMultiSelectChoiceFieldConfig(
            CadBookOnFormBindings.SectorFieldName, Resources.CAD_Sector, _formContext.CadCodedValueSource.SectorName, CadBookOnFormBindings.SectorBinding,
            null, FormMode.Edit, "displayValue",
            restriction: CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Edit));
    }

    private IFieldConfig CreateBeatFieldConfig()
    {
        return CreateMultiSelectChoiceFieldConfig
        (
            CadBookOnFormBindings.BeatFieldName, Resources.CAD_Beat, _formContext.CadCodedValueSource.BeatName, CadBookOnFormBindings.BeatBinding,
            null, FormMode.Edit, "displayValue",
            restriction: CreateAgencyRestriction(_formContext.IdentityService.GetUnitAgencyKey())
        ).WithModeBehaviour(new BookedOnWithIncidentModeBehaviour(FormMode.Edit));
    }
}

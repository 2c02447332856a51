/*
 * Assembles the unit status form. It reads the unit's agency key, builds configs for status,
 * comment, location, destination, odometer and a dispositions list, turns them into fields, then
 * creates the form and loads defaults and any existing update. Every top-level field except status
 * gets a mode behaviour from UnitStatusBehaviours that depends on the selected status. The
 * disposition choice takes its allowed codes and default from the current incident's IRF
 * dispositions, or else from its area's agency type.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class UnitStatusFormFactory : BaseFormFactory, IUnitStatusFormFactoryInternal
{
    private readonly ICadService _cadService;

    public UnitStatusFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext,
        ICadService cadService)
        : base(formContext, fieldContext)
    {
        _cadService = cadService;
    }

    /// <summary>
    /// updateInfo is optional; when it is null the form holds only its default values.
    /// </summary>
    public ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate? updateInfo = null)
    {
        var agencyKey = _formContext.IdentityService.GetUnitAgencyKey();

        var logger = _fieldContext.LoggerFactory.CreateLogger<UnitStatusForm>();

        var nameSpec = new IdentifiableSpec
        {
            Name = "UnitStatus",
            Label = "UnitStatus"
        };
        // The config sequence is lazy, so the Create...Config methods run while CreateFields
        // enumerates it, not here. That includes their reads of the current incident.
        var fieldConfigs = CreateFormFieldConfigs(agencyKey);
        var children = _fieldFactory.CreateFields(fieldConfigs);

        var form = new UnitStatusForm(logger, _formContext, nameSpec, children);

        // Defaults are loaded first and the DTO after, so any value from updateInfo is applied
        // after the defaults.
        form.LoadDefaultValue();

        if (updateInfo != null) form.LoadFromDto(updateInfo);

        return form;
    }

    /// <summary>
    /// Fields are configured in this sequence. agencyKey may be null, and only the two address
    /// fields receive it.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateFormFieldConfigs(string? agencyKey)
    {
        yield return CreateStatusConfig();
        yield return CreateCommentConfig();
        yield return CreateLocationConfig(agencyKey);
        yield return CreateDestinationConfig(agencyKey);
        yield return CreateOdometerConfig();
        yield return CreateDispositionsConfig();
    }

    /// <summary>
    /// Status is the only top-level field with a fixed Required mode and no mode behaviour. Its
    /// choices come from the current agency's unit status code table.
    /// </summary>
    private IFieldConfig CreateStatusConfig()
    {
        return CreateChoiceFieldConfig(
            UnitStatusFormBindings.StatusFieldName,
            Resources.CAD_Status,
            _formContext.CadCodedValueSource.CurrentAgencyUnitStatusName,
            UnitStatusFormBindings.StatusBinding,
            staticMode: FormMode.Required,
            primaryDisplay: "description");
    }

    private IFieldConfig CreateCommentConfig()
    {
        return CreateTextFieldConfig(
                UnitStatusFormBindings.CommentFieldName,
                Resources.CAD_Comment,
                UnitStatusFormBindings.CommentBinding,
                null,
                FormMode.Optional,
                TextFieldTypeVariant.LongText)
            .WithModeBehaviour(UnitStatusBehaviours.CommentModeBehaviour());
    }

    private IFieldConfig CreateLocationConfig(string? agencyKey)
    {
        return CreateAddressConfig(
                UnitStatusFormBindings.LocationFieldName,
                Resources.CAD_Location,
                UnitStatusFormBindings.LocationBinding,
                agencyKey,
                FormMode.Optional,
                AddressFieldTypeProximity.All)
            .WithModeBehaviour(UnitStatusBehaviours.LocationModeBehaviour());
    }

    private IFieldConfig CreateDestinationConfig(string? agencyKey)
    {
        return CreateAddressConfig(
                UnitStatusFormBindings.DestinationFieldName,
                Resources.CAD_Destination,
                UnitStatusFormBindings.DestinationBinding,
                agencyKey,
                FormMode.Optional,
                AddressFieldTypeProximity.All)
            .WithModeBehaviour(UnitStatusBehaviours.DestinationModeBehaviour());
    }

    private IFieldConfig CreateOdometerConfig()
    {
        return CreateRealFieldConfig(
                UnitStatusFormBindings.OdometerFieldName,
                Resources.CAD_Odometer,
                UnitStatusFormBindings.OdometerBinding,
                FormMode.Optional)
            .WithModeBehaviour(UnitStatusBehaviours.OdometerModeBehaviour());
    }

    private IFieldConfig CreateDispositionsConfig()
    {
        // The item config factory is passed as a delegate, so CreateListFieldConfig decides when
        // item configs are built. The mode behaviour captures the form context's current incident
        // and provisioning at the moment this config is created.
        return CreateListFieldConfig(
                UnitStatusFormBindings.DispositionsFieldName,
                Resources.CAD_Dispositions,
                Resources.CAD_Disposition,
                CreateDispositionsItemConfig,
                UnitStatusFormBindings.DispositionsBinding
            )
            .WithModeBehaviour(
                UnitStatusBehaviours.DispositionsModeBehaviour(_formContext.CadCodedValueSource,
                    _formContext.CadService.CurrentIncident, _formContext.ProvisioningService.Provisioning)
            );
    }

    /// <summary>
    /// Each disposition item is Required and holds a disposition choice and a disposition comment.
    /// </summary>
    private IListItemFieldConfig CreateDispositionsItemConfig()
    {
        return CreateListItemFieldConfig(
            UnitStatusFormBindings.DispositionsFieldName,
            Resources.CAD_Disposition,
            CreateDispositionsFieldConfigs(),
            staticMode: FormMode.Required);
    }

    private IEnumerable<IFieldConfig> CreateDispositionsFieldConfigs()
    {
        yield return CreateDispositionConfig();
        yield return CreateDispositionCommentConfig();
    }

    /// <summary>
    /// The IRF dispositions here come from the injected ICadService, while the list's mode
    /// behaviour reads the incident from the form context's CadService.
    /// </summary>
    private IFieldConfig CreateDispositionConfig()
    {
        var dispositions = _cadService.CurrentIncident?.CurrentIrf?.Dispositions;
        var numDispositions = dispositions?.Count ?? 0;

        var typeRestriction = new ChoiceRestriction
        {
            Operator = ChoiceRestrictionOperator.Eq
        };
        var type = new SimpleChoiceFieldTypeSpec
        {
            CodeTable = _formContext.CadCodedValueSource.DispositionName,
            Restriction = typeRestriction
        };
        var codeBinding = new StaticCodeBinding<ChoiceFieldTypeCodeBinding>(
            new ChoiceFieldTypeCodeBinding
            {
                PrimaryDisplay = "description",
                OrderBy = CreateOrderBy("description"),
                Default = "id"
            });

        // Example: dispositions ["A", "B"] restrict the choices to those two, set no default and
        // restrict the code binding by "id". A list holding only ["A"] also makes "A" the default.
        if (numDispositions > 0)
        {
            // The null-forgiving operator holds because a positive count is reached only when
            // dispositions is non-null.
            typeRestriction.Values = dispositions!.ToHashSet();

            type.Default = numDispositions == 1 ? dispositions.First() : null;

            codeBinding.Value.Restriction = "id";
        }
        else
        {
            // With no IRF dispositions, the incident area's agency type key, if present, becomes
            // the single restriction value. The code binding then restricts on "@agencyTypeKey".
            var agencyTypeKey = _cadService.CurrentIncident?.Area?.GetAgencyTypeKey();
            if (agencyTypeKey != null)
            {
                typeRestriction.Values = new List<string>(1) { agencyTypeKey };

                codeBinding.Value.Restriction = "@agencyTypeKey";
            }
            else
            {
                // With neither dispositions nor an agency type key, the field type carries no
                // restriction at all, and typeRestriction is dropped.
                type.Restriction = null;
            }
        }

        // Built directly as a ChoiceFieldConfig carrying the adjusted type and code binding. Its
        // mode is fixed at Required, with no status-dependent behaviour.
        return new ChoiceFieldConfig
        {
            Name = UnitStatusFormBindings.DispositionFieldName,
            StaticLabel = Resources.CAD_DispositionType,
            DataBinding = UnitStatusFormBindings.DispositionBinding,
            FieldType = type,
            DynamicCodeBinding = codeBinding,
            StaticMode = FormMode.Required
        };
    }

    /// <summary>
    /// Matches the top-level comment field apart from its label and binding. It has no mode
    /// behaviour, so it stays Optional.
    /// </summary>
    private IFieldConfig CreateDispositionCommentConfig()
    {
        return CreateTextFieldConfig(
            UnitStatusFormBindings.DispositionCommentFieldName,
            Resources.CAD_DispositionComments,
            UnitStatusFormBindings.DispositionCommentBinding,
            null,
            FormMode.Optional,
            TextFieldTypeVariant.LongText);
    }
}

/*
 * An edit form for an incident's involved vehicle that reuses its base class's create-request
 * handling. For loading, the streaming InvolvedVehicle is mapped through the form context's mapper
 * into the CAD InvolvedVehicle type and placed as the only vehicle of a CreateIncidentRequest.
 * ToDto runs the same path in reverse.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Structure;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Collections.Generic;
using System.Linq;
using InvolvedVehicle = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.InvolvedVehicle;
using CadInvolvedVehicle = Pelravel.Responder.Core.GatewayClients.Generated.Cad.InvolvedVehicle;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class VehicleForm : BaseEntityIncidentEditForm<InvolvedVehicle>, ICadInvolvedVehicleForm
{
    public VehicleForm(
        ILogger<VehicleForm> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null
    ) : base(
        logger, formContext, formIrfBehaviour, identifier, children, behaviours)
    {
    }

    public override InvolvedVehicle ToDto()
    {
        // The request's Vehicles must hold at least one entry, since First throws
        // InvalidOperationException on an empty sequence. Only the first vehicle is mapped back.
        var createRequest = ToPartialCreateRequest();

        var mappedVehicle =
            FormContext.Mapper.Map<InvolvedVehicle>(createRequest.Vehicles.First());

        return mappedVehicle;
    }

    public override void LoadFromDto(InvolvedVehicle dto)
    {
        var createRequest = new CreateIncidentRequest
        {
            Vehicles = new List<CadInvolvedVehicle>
            {
                FormContext.Mapper.Map<CadInvolvedVehicle>(dto)
            }
        };

        LoadFromPartialCreateRequest(createRequest);
    }

    /// <summary>
    /// These values are supplied to the base class: the master entity kind is Vehicle and the id
    /// field name is "key".
    /// </summary>
    protected override MasterEntity MasterEntity => MasterEntity.Vehicle;

    protected override string IdFieldName => "key";
}

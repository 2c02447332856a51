/*
 * Edits one vehicle involved in an incident by mapping it through a partial CreateIncidentRequest
 * whose Vehicles list holds that single vehicle, so the form's bindings under "vehicles[0]" apply.
 * Extension methods convert between the streaming and CAD vehicle shapes on each side.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using InvolvedVehicle = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.InvolvedVehicle;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class VehicleForm : BaseEntityIncidentEditForm<InvolvedVehicle>, ICadInvolvedVehicleForm
{
	/// <summary>
	/// Names the field bound to "$.vehicles[0].key", which the base class receives as the id field
	/// name.
	/// </summary>
	protected override string IdFieldName => VehicleFormBindings.VehicleIdFieldName;

	public VehicleForm(ILogger<VehicleForm> logger, ICadFormContextInternal formContext, IFormIRFBehaviourInternal formIrfBehaviour, IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children, IFormBehaviours? behaviours = null)
		: base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
	{
	}

	public override InvolvedVehicle ToDto()
	{
		// First throws if the produced request has no vehicles, so this relies on the request
		// yielding the entry at index 0.
		return ToPartialCreateRequest().Vehicles
			.First()
			.ToStreamingInvolvedVehicleDto();
	}

	public override void LoadFromDto(InvolvedVehicle dto)
	{
		var partial = new CreateIncidentRequest
		{
			Vehicles = [
				dto.ToCadInvolvedVehicleDto()
			]
		};
		LoadFromPartialCreateRequest(partial);
	}

	public override MasterEntity? GetMasterEntity() => MasterEntity.Vehicle;
}

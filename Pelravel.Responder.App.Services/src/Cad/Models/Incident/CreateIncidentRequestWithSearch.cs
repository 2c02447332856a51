/*
 * Bundles a request to create an incident with optional entity data named for a vehicle search
 * after creation; both are init-only and may be null.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public class CreateIncidentRequestWithSearch
{
	public CreateIncidentRequest? CreateIncidentRequest { get; init; }

	public IEntityData? RunVehicleSearchAfterCreate { get; init; }
}

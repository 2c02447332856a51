/*
 * Pairs a gateway create-incident request with optional entity data named for a vehicle search to
 * run after creation.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;


namespace Pelravel.Responder.Cad.Services.Models.Incident;


public class CreateIncidentRequestWithSearch
{
  // Properties
  public CreateIncidentRequest CreateIncidentRequest { get; init; }
  public IEntityData? RunVehicleSearchAfterCreate { get; init; }
}

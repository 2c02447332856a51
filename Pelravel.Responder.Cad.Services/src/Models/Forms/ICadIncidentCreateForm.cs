/*
 * Form that builds a CreateIncidentRequest, can be filled from vehicle entity data, and supplies
 * entity data for a search after the incident is created.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadIncidentCreateForm : ICadForm<CreateIncidentRequest>
{
    void LoadVehicleData(IEntityData data);
    IEntityData GetEntityDataForPostCreationSearch();
}

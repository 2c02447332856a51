/*
 * Form that builds a create-incident request and can hand out entity data for a search run after
 * the incident is created.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadIncidentCreateForm : ICadForm<CreateIncidentRequest>
    {
        IEntityData GetEntityDataForPostCreationSearch();
    }
}

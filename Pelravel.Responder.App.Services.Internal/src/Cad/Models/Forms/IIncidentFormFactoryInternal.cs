/*
 * Creates incident forms: a create form seeded from vehicle entity data, and a details form built
 * from an existing incident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface IIncidentFormFactoryInternal
{
    ICadIncidentCreateForm CreateIncidentForm(IEntityData vehicleData);

    ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident);
}

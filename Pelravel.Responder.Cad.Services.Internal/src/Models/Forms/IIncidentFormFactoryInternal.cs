/*
 * Creates incident forms: a create form, optionally seeded from vehicle entity data, and a details
 * edit form for an existing incident.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface IIncidentFormFactoryInternal
{
    ICadIncidentCreateForm CreateIncidentForm(IEntityData? vehicleData);

    ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident);
}

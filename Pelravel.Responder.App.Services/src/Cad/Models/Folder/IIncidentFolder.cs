/*
 * A folder with its own id, bound to one CAD incident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Cad.Models.Folder
{
    public interface IIncidentFolder : IBaseFolder
    {
        string Id { get; }
        ICadIncident CadIncident { get; }
    }
}

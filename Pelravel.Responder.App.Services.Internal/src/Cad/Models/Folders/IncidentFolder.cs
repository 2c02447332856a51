/*
 * Folder tied to one CAD incident, which it exposes as CadIncident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class IncidentFolder : BaseFolder, IIncidentFolder
{
    public IncidentFolder(ICadIncidentInternal cadIncident)
        : base(cadIncident)
    {
    }

    public ICadIncident CadIncident => AssociatedObject;

    /// <summary>
    /// The association is copied at construction, so this re-reads it after the incident's keys
    /// change.
    /// </summary>
    public void UpdateIncidentAssociation()
    {
        IncidentAssociation = AssociatedObject.IncidentAssociation;
    }
}

/*
 * Folder tied to one CAD incident, which it exposes as CadIncident.
 */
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

/*
 * Lets an object report which incident it is tied to, and signal when that tie changes.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Folder
{
    public interface IAssociateIncident
    {
        event EventHandler? IncidentAssociationChanged;

        IncidentAssociation IncidentAssociation { get; }
    }
}

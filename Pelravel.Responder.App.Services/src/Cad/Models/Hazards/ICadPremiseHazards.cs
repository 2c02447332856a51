/*
 * Holds a premise's hazards with an etag and signals state changes through StateChanged.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards;

public interface ICadPremiseHazards
{
    event EventHandler StateChanged;
    string Etag { get; }
    bool HasHazards { get; }
    ICollection<ICadPremiseHazard> Hazards { get; }
}

/*
 * A crew member given by key and alias, with names and a display name.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadPersonnel
{
    string Key { get; }
    string Alias { get; }
    string FirstName { get; }
    string LastName { get; }
    string DisplayName { get; }
}

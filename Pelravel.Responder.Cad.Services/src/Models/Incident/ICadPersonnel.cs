/*
 * CAD person with a key, an optional alias and names, and a required display name.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadPersonnel
{
    string Key { get; }
    string? Alias { get; }
    string? FirstName { get; }
    string? LastName { get; }
    string DisplayName { get; }
}

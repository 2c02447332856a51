/*
 * Current CAD user, identified by a key and an alias.
 */
namespace Pelravel.Responder.Cad.Services.Models.Session;

public interface ICadCurrentUser
{
    string Alias { get; }
    string Key { get; }
}

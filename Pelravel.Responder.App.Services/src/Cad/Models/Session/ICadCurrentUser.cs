/*
 * The session's CAD user, identified by alias and key.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Session;

public interface ICadCurrentUser
{
    string Alias { get; }
    string Key { get; }
}

/*
 * Adds nothing to ISessionService; it names the user session as its own service.
 */
namespace Pelravel.Responder.Infrastructure.Identity.Session;

public interface IUserSessionService : ISessionService
{
}

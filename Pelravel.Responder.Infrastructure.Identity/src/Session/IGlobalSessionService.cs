/*
 * Adds nothing to ISessionService; it keeps the global session apart from the user one.
 */
namespace Pelravel.Responder.Infrastructure.Identity.Session;

public interface IGlobalSessionService : ISessionService
{
}

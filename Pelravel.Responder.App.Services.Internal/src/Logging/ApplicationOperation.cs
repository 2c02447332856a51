/*
 * Enumerates two application lifecycle phases, startup and shutdown, as named values.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Logging
{
    public enum ApplicationOperation
    {
        Startup,
        ShutDown
    }
}

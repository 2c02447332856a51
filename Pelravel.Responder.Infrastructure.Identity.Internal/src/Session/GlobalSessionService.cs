/*
 * Session service with no added behaviour: its start and end hooks are the base class no-ops.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class GlobalSessionService : BaseSessionService, IGlobalSessionService
{
    public GlobalSessionService(ILogger<BaseSessionService> logger) : base(logger) { }
}

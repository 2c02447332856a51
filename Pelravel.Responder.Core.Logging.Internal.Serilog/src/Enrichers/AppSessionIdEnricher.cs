/*
 * Writes the id of this run of the program to every log event as "appSessionId".
 */
using Pelravel.Responder.Infrastructure.ApplicationInfo.Session;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class AppSessionIdEnricher() : PropertyEnricher("appSessionId", () => ApplicationSession.SessionId);

/*
 * Writes the release version to every log event as "appVersion".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class AppVersionEnricher() : PropertyEnricher("appVersion", () => GlobalLoggingVariables.AppVersion);

/*
 * Writes the host environment's name to every log event as "environment".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class EnvironmentEnricher() : PropertyEnricher("environment", () => GlobalLoggingVariables.Environment);

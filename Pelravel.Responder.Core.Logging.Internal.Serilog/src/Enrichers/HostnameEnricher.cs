/*
 * Writes the device's host name to every log event as "hostname".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class HostnameEnricher() : PropertyEnricher("hostname", () => GlobalLoggingVariables.Hostname);

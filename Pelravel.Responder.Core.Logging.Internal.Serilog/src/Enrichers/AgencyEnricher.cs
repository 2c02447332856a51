/*
 * Writes the signed-in user's agency to every log event as "agency".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class AgencyEnricher() : PropertyEnricher("agency", () => GlobalLoggingVariables.Agency);

/*
 * Writes the signed-in user's object id to every log event as "oid".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class OidEnricher() : PropertyEnricher("oid", () => GlobalLoggingVariables.Oid);

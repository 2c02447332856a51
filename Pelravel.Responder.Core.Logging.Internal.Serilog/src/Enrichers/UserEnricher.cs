/*
 * Writes the signed-in user's name to every log event as "username".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class UserEnricher() : PropertyEnricher("username", () => GlobalLoggingVariables.Username);

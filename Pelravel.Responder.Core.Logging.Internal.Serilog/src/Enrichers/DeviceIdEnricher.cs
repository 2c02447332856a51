/*
 * Writes the device id to every log event as "deviceId".
 */
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public class DeviceIdEnricher() : PropertyEnricher("deviceId", () => GlobalLoggingVariables.DeviceId);

/*
 * The comms trace logging handler for the camera client's requests. The camera does not always
 * name a content type, so its bodies are read as JSON when none is given.
 */
using Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Logging;

public class CameraTraceLoggingDelegatingHttpHandler(ILogger<TraceLoggingDelegatingHttpHandler> logger)
    : TraceLoggingDelegatingHttpHandler(logger, "application/json");

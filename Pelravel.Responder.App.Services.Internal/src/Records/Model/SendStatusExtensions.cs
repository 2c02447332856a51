/*
 * Decides whether a form's send status still calls for a send: unsent changes do, and so does a
 * send that ended in error, which is retried.
 */
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model;

public static class SendStatusExtensions
{
    public static bool WillRequireSend(this SendStatus status) => status is SendStatus.Unsent or SendStatus.Error;
}

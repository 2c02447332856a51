/*
 * Reads a form send request's id from the form it wraps, using that form's GetId extension.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class FormSendRequestExtensions
{
    public static string GetFormId(this FormSendRequest request)
    {
        return request.Form.GetId();
    }
}

/*
 * Reads the document id from the meta of the form inside a send request.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class FormSendRequestExtensions
{
    public static string? GetFormId(this FormSendRequestV3 request) => request.Form.Meta.DocumentId;
}

/*
 * Holds the outcome status of a form send, plus the gateway response when one was returned.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form
{
    public class SendResult
    {
        public SendResult(SendResultStatus status)
        {
            Status = status;
        }
        public SendResult(SendResultStatus status, FormSendResponse response)
        {
            Status = status;
            Response = response;
        }

        public SendResultStatus Status { get; }
        public FormSendResponse Response { get; }
        /// <summary>
        /// This is null when no response was supplied, through the single-status constructor or a
        /// null response.
        /// </summary>
        public Core.GatewayClients.Generated.Records.Form ResponseForm => Response?.Form;

        /// <summary>
        /// The cast to object forces a plain reference null check, bypassing any equality operator
        /// the generated Form type may define.
        /// </summary>
        public bool HasResponse => (object)ResponseForm != null;
    }
}

/*
 * Sends a new comment for an incident through the shared incident edit transaction flow. The
 * comment text and high-priority flag are mapped into AddCommentParams and posted with the CAD
 * client. The revert and display hooks are empty, so the incident model is not changed locally
 * when the comment is sent or when it fails. Unlike person and vehicle additions, every comment
 * uses the same fixed TransactionKey, "Comment", rather than a key taken from the value.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions
{
    public class AddCommentTransaction : BaseIncidentEditTransaction<CommentTransactionValue>, IAddCommentTransaction
    {
        public AddCommentTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident)
        {
        }

        /// <summary>
        /// All comment transactions share this one key, whatever their content.
        /// </summary>
        public override string TransactionKey => "Comment";
        public override IncidentTransactionType TransactionType => IncidentTransactionType.Comment;

        protected override void PrepareRevert(CommentTransactionValue dto, ICadIncidentInternal incident,
            ICadUpdateContext updateContext)
        {
        }

        protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
          
        }

        protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, CommentTransactionValue dto, CancellationToken token)
        {
            // The string task from the client is returned unchanged to the base flow.
            return cadClient.AddIncidentCommentAsync(incidentKey, ConvertToParams(dto), token);
        }

        protected override void DisplayUpdate(CommentTransactionValue dto, ICadIncidentInternal incident,
            ICadUpdateContext updateContext)
        {

        }

        private AddCommentParams ConvertToParams(CommentTransactionValue dto)
        {
            // Only the comment text and the priority flag are sent; the params are built fresh for
            // each call.
            return new AddCommentParams
            {
                Comments = dto.Comment,
                IsPriority = dto.IsHighPriority
            };
        }

    }
}

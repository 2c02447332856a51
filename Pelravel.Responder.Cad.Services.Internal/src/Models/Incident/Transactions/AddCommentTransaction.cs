/*
 * Adds a comment to an incident through the CAD gateway, using the shared edit-transaction flow.
 * Nothing is applied to the local incident, so a failed request leaves nothing to undo. The
 * comment value is only converted to gateway parameters and sent.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions.Values;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public class AddCommentTransaction : BaseIncidentEditTransaction<CommentTransactionValue>, IAddCommentTransaction
{
    public AddCommentTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context, incident)
    {
    }

    /// <summary>
    /// A fixed key, unlike the person and vehicle transactions, whose key comes from the value.
    /// Summary is not overridden here, so it stays the base's empty string.
    /// </summary>
    public override string Key => "Comment";

    protected override void PrepareRevert(CommentTransactionValue dto, ICadIncidentInternal incident,
        ICadUpdateContext updateContext)
    {
        // No operation
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // The gateway does not have the ability to remove comments
    }

    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey,
        CommentTransactionValue dto, CancellationToken token)
    {
        return cadClient.AddIncidentCommentAsync(incidentKey, ConvertToParams(dto), token);
    }

    protected override void DisplayUpdate(CommentTransactionValue dto, ICadIncidentInternal incident,
        ICadUpdateContext updateContext)
    {
        // update is a no operation.
    }

    /// <summary>
    /// The two shapes use different field names: Comment maps to Comments and IsHighPriority maps
    /// to IsPriority.
    /// </summary>
    private AddCommentParams ConvertToParams(CommentTransactionValue dto)
    {
        return new AddCommentParams
        {
            Comments = dto.Comment,
            IsPriority = dto.IsHighPriority
        };
    }
}

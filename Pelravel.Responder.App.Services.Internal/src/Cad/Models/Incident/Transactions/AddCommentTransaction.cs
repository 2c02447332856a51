/*
 * Sends an incident comment as an edit transaction. The comment and its priority flag are mapped
 * to client parameters, and the string the client returns is passed back to the base class.
 * Nothing is shown locally before the server responds, so there is nothing to revert and all local
 * hooks are empty.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public class AddCommentTransaction : BaseIncidentEditTransaction<CommentTransactionValue>, IAddCommentTransaction
{
    public AddCommentTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context, incident)
    {
    }

    /// <summary>
    /// The key is fixed, unlike the person transaction, whose key comes from each value.
    /// </summary>
    public override string TransactionKey => "Comment";
    
    public override IncidentTransactionType TransactionType => IncidentTransactionType.AddComment;

    /// <summary>
    /// No local change is made, because DisplayUpdate does nothing, so no revert state needs to be
    /// captured.
    /// </summary>
    protected override void PrepareRevert(CommentTransactionValue dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Nothing to do here...
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Nothing to do here...
    }

    protected override Task<string> SendUpdateToServerAsync(Pelravel.Responder.App.Services.Internal.Cad.SimpleClient.ISimpleCadClient cadClient, ICadIncidentKey incidentKey, CommentTransactionValue dto,
        CancellationToken token)
    {
        // The string the client returns is handed back to the base class as this send's result.
        return cadClient.AddIncidentCommentAsync(incidentKey, ConvertToParams(dto), token);
    }

    private AddCommentParams ConvertToParams(CommentTransactionValue dto)
    {
        // Maps Comment to Comments and IsHighPriority to IsPriority.
        return new AddCommentParams { Comments = dto.Comment, IsPriority = dto.IsHighPriority };
    }

    /// <summary>
    /// Comments are not added to the local incident here, which keeps the empty revert hooks
    /// consistent.
    /// </summary>
    protected override void DisplayUpdate(CommentTransactionValue dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Nothing to do here...
    }
}

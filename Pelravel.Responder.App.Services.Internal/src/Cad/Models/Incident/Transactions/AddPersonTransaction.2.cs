/*
 * Adds a person (Subject) to an incident through the shared edit transaction flow. DisplayUpdate
 * puts the subject into the local incident right away, before the server confirms it.
 * PrepareRevert records the subject's key, and Revert removes that key from the incident if the
 * change has to be rolled back. The same key also serves as TransactionKey, so each added person
 * is tracked separately. Revert relies on PrepareRevert having stored the key first.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions
{
    public partial class AddPersonTransaction: BaseIncidentEditTransaction<Subject>, IAddPersonTransaction
    {
        public AddPersonTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident)
        {
        }

        public override string TransactionKey => _key;
        public override IncidentTransactionType TransactionType => IncidentTransactionType.Person;
        /// <summary>
        /// The summary is null while no Value is set; otherwise it is built from the subject within
        /// the CAD context.
        /// </summary>
        public override string? TransactionSummary => Value?.GetTransactionSummary(Context);
        
        protected override void PrepareRevert(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // The key is kept so that Revert can find and remove exactly the person this
            // transaction added.
            _key = dto.Key;
        }

        protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            incident.RemovePerson(_key, updateContext);
        }

        protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, Subject dto, CancellationToken token)
        {
            // The subject is converted to the CAD subject DTO shape before it is sent.
            return cadClient.AddSubjectAsync(incidentKey, dto.ToCadSubjectDto(), token);
        }

        protected override void DisplayUpdate(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // The local incident is updated before the server answers, which is why Revert exists
            // to undo it.
            incident.AddOrUpdatePerson(dto, updateContext, true);
        }
    }
}

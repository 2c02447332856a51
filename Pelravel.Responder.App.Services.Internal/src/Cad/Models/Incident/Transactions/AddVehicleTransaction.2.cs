/*
 * Adds an involved vehicle to an incident through the shared edit transaction flow. DisplayUpdate
 * places the vehicle into the local incident right away, before the server responds. PrepareRevert
 * stores the vehicle's key, which Revert later uses to remove it if the change is rolled back.
 * That key also becomes the TransactionKey, so several vehicle additions on one incident can be
 * told apart. Revert depends on PrepareRevert having set the key beforehand.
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
    public partial class AddVehicleTransaction : BaseIncidentEditTransaction<InvolvedVehicle>, IAddVehicleTransaction
    {
        public AddVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context,
            incident)
        {
        }

        public override string TransactionKey => _key;
        public override IncidentTransactionType TransactionType => IncidentTransactionType.Vehicle;
        /// <summary>
        /// This is null when no vehicle value is set; otherwise the summary is built from the
        /// vehicle within the CAD context.
        /// </summary>
        public override string? TransactionSummary => Value?.GetTransactionSummary(Context);

        protected override void PrepareRevert(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // The vehicle's key is kept so that Revert removes exactly the vehicle this
            // transaction displayed.
            _key = dto.Key;
        }

        protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            incident.RemoveVehicle(_key, updateContext);
        }

        protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient,
            ICadIncidentKey incidentKey, InvolvedVehicle dto, CancellationToken token)
        {
            // The vehicle is converted to the CAD involved-vehicle DTO shape before it is sent.
            return cadClient.AddVehicleAsync(incidentKey, dto.ToCadInvolvedVehicleDto(), token);
        }

        protected override void DisplayUpdate(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // The local incident is updated before the server answers, which is why Revert exists
            // to undo it.
            incident.AddOrUpdateVehicle(dto, updateContext, true);
        }
    }
}

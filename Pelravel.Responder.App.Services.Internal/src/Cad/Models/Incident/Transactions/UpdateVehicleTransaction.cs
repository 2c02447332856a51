/*
 * Stages an update to one involved vehicle on an incident. It snapshots the vehicle's current dto
 * so the edit can be undone, applies the new dto to the local incident, and sends a converted copy
 * to the server. If DisplayUpdate ran before PrepareRevert, the snapshot would capture the
 * already-updated vehicle, so that order matters.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions
{
    public class UpdateVehicleTransaction : BaseIncidentEditTransaction<InvolvedVehicle>, IUpdateVehicleTransactionInternal
    {
        private InvolvedVehicle? _revertDto;
        public UpdateVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident)
            : base(context, incident)
        {
        }

        /// <summary>
        /// Read from the pending dto, so it is null until Value is set.
        /// </summary>
        public override string TransactionKey => Value?.Key;

        public override IncidentTransactionType TransactionType => IncidentTransactionType.UpdateVehicle;

        public override string TransactionSummary => Value?.GetTransactionSummary(Context);

        protected override void PrepareRevert(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // Matches by Key; when no vehicle with that key exists yet, the snapshot is null.
            var item = incident.InvolvedVehicles.Values.FirstOrDefault(x => x.Key == dto.Key);
            _revertDto = item?.GetDto();
        }

        protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            // A null snapshot means there was no earlier vehicle to restore, so revert leaves the
            // incident unchanged.
            if (_revertDto != null)
            {
                incident.AddOrUpdateVehicle(_revertDto, updateContext, false);
            }
        }

        protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, InvolvedVehicle dto, CancellationToken token)
        {
            // Converts to the CAD dto shape and passes the client's string result through
            // unchanged.
            return cadClient.UpdateVehicleAsync(incidentKey, dto.ToCadInvolvedVehicleDto(), token);
        }

        protected override void DisplayUpdate(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
        {
            incident.AddOrUpdateVehicle(dto, updateContext, true);
        }
    }
}

using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services
{
    /// <summary>
    /// The unit status update operation is a more complex than simple formless call; it involves several steps.
    /// This interface abstracts away the complexities.
    /// </summary>
    /// <remarks>
    /// Implementation of this service should be a singleton.
    /// </remarks>
    public interface ICurrentUnitUpdateService
    {
        event EventHandler CurrentUnitPendingTransactionChanged;

        /// <summary>
        /// Unit status update is in progress
        /// </summary>
        bool IsUpdateInProgress { get; }

        /// <summary>
        /// Indicates the transaction reported an error via SSE channel.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Error description
        /// </summary>
        string DetailedError { get; }

        ICadUnitStatusTransactionValue CadUnitStatusTransactionValue { get; }
        ICadUnitAssignToIncidentTransactionValue CadUnitAssignToIncidentTransactionValue { get; }
        ICadUnitSelfInitiateTransactionValue CadUnitSelfInitiateTransactionValue { get; }
        CadUnitPendingTransactionType CurrentTransactionType { get; }

        Task UpdateUnitStatusAsync(UnitStatusUpdate updateInfo);
        Task AssignToIncidentAsync(ICadIncident incident);
        Task SelfInitiateIncidentAsync(CreateIncidentRequestWithSearch request);
    }
}

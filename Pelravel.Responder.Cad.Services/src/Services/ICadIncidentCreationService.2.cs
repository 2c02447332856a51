using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services
{
    /// <summary>
    /// The incident creation operation is a more complex than simple call; it involves several steps.
    /// This interface abstracts away the complexities.
    /// </summary>
    /// <remarks>
    /// Implementation of this service should be a singleton.
    /// </remarks>
    public interface ICadIncidentCreationService
    {
        /// <summary>
        /// Signals state change (in progress vs. not in progress) or some progress updatea
        /// </summary>
        event EventHandler StateChanged;

        event EventHandler IncidentCreationProgressChanged;

        /// <summary>
        /// Returns true if the device has sufficient configuration to initiate incident creation
        /// </summary>
        bool CanCreateIncident { get; }

        /// <summary>
        /// Creates an incident creation form.
        /// </summary>
        /// <returns>The form</returns>
        ICadIncidentCreateForm CreateForm(IEntityData vehicleData = null);

        /// <summary>
        /// Creates an incident. creates a location (if appropriate), incident, involved persons and vehicle; 
        /// updates unit state to dispatched; starts gps streaming
        /// </summary>
        Task CreateIncidentAsync(CreateIncidentRequestWithSearch request);

        /// <summary>
        /// Available this device's unit status transaction value while and after incident creation request is processed.
        /// </summary>
        ICadUnitSelfInitiateTransactionValue CreationTransactionValue { get; }

        /// <summary>
        /// True if incident creation request is currently in progress.
        /// </summary>
        bool IsCreateInProgress { get; }
    }
}

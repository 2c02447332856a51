namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    using System = global::System;

    /// <summary>
    /// Service for CAD 3.0 REST operations.
    /// </summary>
    public interface ICadClient
    {
        /// <summary>
        /// Find the incidents at the passed location.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Generate and assign incident a dispatch's incident report number in the specified dispatch ID.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId);

        /// <summary>
        /// Generate and assign incident a dispatch's incident report number in the specified dispatch ID.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Returns a list of premise hazards that are near the provided point.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body);

        /// <summary>
        /// Returns a list of premise hazards that are near the provided point.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioning>> GetProvisioningAsync();

        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioning>> GetProvisioningAsync(System.Threading.CancellationToken cancellationToken);
    }
}

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    using System = global::System;
    
#pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ICadClient
    {
        /// <summary>
        /// Create a new incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId, CreateIncidentRequest body);

        /// <summary>
        /// Create a new incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId, CreateIncidentRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update the incident type of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body);

        /// <summary>
        /// Update the incident type of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update the address of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Address body);

        /// <summary>
        /// Update the address of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Address body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Adds a subject to an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Subject body);

        /// <summary>
        /// Adds a subject to an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Subject body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update a subject on an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId, Subject body);

        /// <summary>
        /// Update a subject on an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId, Subject body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Delete a subject from an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId);

        /// <summary>
        /// Delete a subject from an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Adds a vehicle to an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, InvolvedVehicle body);

        /// <summary>
        /// Adds a vehicle to an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, InvolvedVehicle body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Update a vehicle on an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body);

        /// <summary>
        /// Update a vehicle on an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Delete a vehicle from an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId);

        /// <summary>
        /// Delete a vehicle from an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Find previous incidents nearby a specific point
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body);

        /// <summary>
        /// Find previous incidents nearby a specific point
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Enqueues a command to generate report number and add it to the incident record
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId);

        /// <summary>
        /// Enqueues a command to generate report number and add it to the incident record
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets premise hazard information based on their location
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body);

        /// <summary>
        /// Gets premise hazard information based on their location
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the provisioning information for the deployment.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioning>> GetProvisioningAsync();

        /// <summary>
        /// Gets the provisioning information for the deployment.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioning>> GetProvisioningAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets multi-agency aware provisioning information for the customer.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async();

        /// <summary>
        /// Gets multi-agency aware provisioning information for the customer.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the active plans of the customer.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ActivePlans>> GetActivePlansAsync();

        /// <summary>
        /// Gets the active plans of the customer.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ActivePlans>> GetActivePlansAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Resumes registering an attachment of an incident for the given agency and user.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body);

        /// <summary>
        /// Resumes registering an attachment of an incident for the given agency and user.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the current session, status and recent incidents of a device in one call.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId, string user, int? limitRecentIncidents);

        /// <summary>
        /// Gets the current session, status and recent incidents of a device in one call.
        /// </summary>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId, string user, int? limitRecentIncidents, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Remove existing units for the given agency
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency);

        /// <summary>
        /// Remove existing units for the given agency
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether or not the CAD Gateway is running
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user);

        /// <summary>
        /// Gets a value indicating whether or not the CAD Gateway is running
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Health check to determine if process running
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> CheckLivenessAsync();

        /// <summary>
        /// Health check to determine if process running
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> CheckLivenessAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Book on a unit to a session and associate the unit ID to the target agency
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams body);

        /// <summary>
        /// Book on a unit to a session and associate the unit ID to the target agency
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get details of a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Get details of a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Book off a unit from a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams body);

        /// <summary>
        /// Book off a unit from a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get all incident handles for a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Get all incident handles for a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get all unit handles for a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Get all unit handles for a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get the monitor areas associated with a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Get the monitor areas associated with a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Set the monitor areas associated with a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas body);

        /// <summary>
        /// Set the monitor areas associated with a session
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get the current in-progress session associated with a device and user
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId, string user);

        /// <summary>
        /// Get the current in-progress session associated with a device and user
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId, string user, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets all incident summaries
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Gets all incident summaries
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets incident summaries for a specified set of incident handles
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, System.Collections.Generic.IEnumerable<ETaggedDispatchIncidentHandle> body);

        /// <summary>
        /// Gets incident summaries for a specified set of incident handles
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, System.Collections.Generic.IEnumerable<ETaggedDispatchIncidentHandle> body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets dispatch info for all dispatches associated with an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId);

        /// <summary>
        /// Gets dispatch info for all dispatches associated with an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the incident info for a single dispatch
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId);

        /// <summary>
        /// Gets the incident info for a single dispatch
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a summary of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId);

        /// <summary>
        /// Gets a summary of an incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Add a comment to an existing incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, AddCommentParams body);

        /// <summary>
        /// Add a comment to an existing incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, AddCommentParams body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Initiates the dispatch of a unit to an existing incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle body);

        /// <summary>
        /// Initiates the dispatch of a unit to an existing incident
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Enqueues a command to generate report number and add it to the incident record
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId);

        /// <summary>
        /// Enqueues a command to generate report number and add it to the incident record
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets all unit summaries
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID, string sessionId);

        /// <summary>
        /// Gets all unit summaries
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets unit summaries for a specified set of unit handles
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID, string sessionId, System.Collections.Generic.IEnumerable<ETaggedUnitHandle> body);

        /// <summary>
        /// Gets unit summaries for a specified set of unit handles
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID, string sessionId, System.Collections.Generic.IEnumerable<ETaggedUnitHandle> body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the info for a unit
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match, string unitId);

        /// <summary>
        /// Gets the info for a unit
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a summary of a unit
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string unitId);

        /// <summary>
        /// Gets a summary of a unit
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send a unit status update
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId, string unitId, UnitStatusUpdate body);

        /// <summary>
        /// Send a unit status update
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId, string unitId, UnitStatusUpdate body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the unit info for the session occurring on the customer's dedicated terminal (if one exists)
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID);

        /// <summary>
        /// Gets the unit info for the session occurring on the customer's dedicated terminal (if one exists)
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the outcome of a command given its correlation ID
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId);

        /// <summary>
        /// Gets the outcome of a command given its correlation ID
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets premise hazard information based on their location
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint body);

        /// <summary>
        /// Gets premise hazard information based on their location
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets premise hazard attachments from the specified paths from the '[URL]/v1/premiseHazards/*' endpoints
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(System.Collections.Generic.IEnumerable<string> body);

        /// <summary>
        /// Gets premise hazard attachments from the specified paths from the '[URL]/v1/premiseHazards/*' endpoints
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(System.Collections.Generic.IEnumerable<string> body, System.Threading.CancellationToken cancellationToken);
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ResponseNotificationResponseType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"BookOnResponse")]
        BookOnResponse = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"BookOffResponse")]
        BookOffResponse = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentAddComment")]
        IncidentAddComment = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentDispatch")]
        IncidentDispatch = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"UnitStatusUpdate")]
        UnitStatusUpdate = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"AlertResponse")]
        AlertResponse = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentCreate")]
        IncidentCreate = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentUpdate")]
        IncidentUpdate = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentAddReportNumber")]
        IncidentAddReportNumber = 8,

        [System.Runtime.Serialization.EnumMember(Value = @"CreateAssociatedIncidents")]
        CreateAssociatedIncidents = 9,

        [System.Runtime.Serialization.EnumMember(Value = @"UnitOnDuty")]
        UnitOnDuty = 10,

        [System.Runtime.Serialization.EnumMember(Value = @"UnitOffDuty")]
        UnitOffDuty = 11,

        [System.Runtime.Serialization.EnumMember(Value = @"RefreshIncident")]
        RefreshIncident = 12,

        [System.Runtime.Serialization.EnumMember(Value = @"RefreshUnit")]
        RefreshUnit = 13,

        [System.Runtime.Serialization.EnumMember(Value = @"SendEmergencyUnit")]
        SendEmergencyUnit = 14,

        [System.Runtime.Serialization.EnumMember(Value = @"CancelEmergencyUnit")]
        CancelEmergencyUnit = 15,

        [System.Runtime.Serialization.EnumMember(Value = @"DrFailOverIncident")]
        DrFailOverIncident = 16,

        [System.Runtime.Serialization.EnumMember(Value = @"DrFailOverUnit")]
        DrFailOverUnit = 17,

        [System.Runtime.Serialization.EnumMember(Value = @"DrFailBackSeqNumReset")]
        DrFailBackSeqNumReset = 18,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum NotificationBaseNotificationType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"Response")]
        Response = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"IncidentPush")]
        IncidentPush = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"UnitPush")]
        UnitPush = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"StatusMonitorCacheInvalidate")]
        StatusMonitorCacheInvalidate = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"StatusMonitorRefresh")]
        StatusMonitorRefresh = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomerOnPremDown")]
        CustomerOnPremDown = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"CustomerOnPremUp")]
        CustomerOnPremUp = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"SessionExpirationPush")]
        SessionExpirationPush = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"E911DataPush")]
        E911DataPush = 8,

    }
}

#pragma warning restore 1591

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using ICadClient = Pelravel.Responder.Core.GatewayClients.Generated.Cad.ICadClient;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingCadClient : LoggingClientBase, ICadClient
{
    private readonly ICadClient _child;

    public LoggingCadClient(CadClient child, ILogger<LoggingCadClient> logger) : base(
        LoggingServiceName.Cad, logger)
    {
        _child = child;
    }

    public Task<SwaggerResponse> CheckLivenessAsync()
    {
        return CheckLivenessAsync(CancellationToken.None);
    }

    public Task<SwaggerResponse> CheckLivenessAsync(CancellationToken cancellationToken)
    {
        return _child.CheckLivenessAsync(cancellationToken);
    }

    public Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams bookOnParams)
    {
        return BookOnAsync(customer_ID, bookOnParams, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams bookOnParams,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.ClientPushType(ClientPushType.PushOption));
        _logger.LogStartOperation("Starting Cad book on");
        try
        {
            var response = await _child.BookOnAsync(customer_ID, bookOnParams, cancellationToken);
            _logger.LogEndOperationSuccess("Received Cad book-on with status {status}", response.StatusCode);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, $"Error booking onto Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId)
    {
        return GetSessionAsync(customer_ID, sessionId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.Session, sessionId));

        _logger.LogStartOperation("Starting Cad session retrieval");

        try
        {
            var response = await _child.GetSessionAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Received Cad session id {id}", sessionId);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error retrieving Cad session id {id}", sessionId);
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId,
        BookOffParams bookOffParams)
    {
        return BookOffAsync(customer_ID, sessionId, bookOffParams, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId,
        BookOffParams bookOffParams, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.ClientPushType(ClientPushType.PushOption));
        _logger.LogStartOperation("Starting Cad book off");
        try
        {
            var response = await _child.BookOffAsync(customer_ID, sessionId, bookOffParams, cancellationToken);
            _logger.LogEndOperationSuccess("Received Cad book-off with status {status}", response.StatusCode);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, $"Error booking off Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID,
        string sessionId)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID,
        string sessionId, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID,
        string sessionId)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID,
        string sessionId, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId)
    {
        return GetMonitorAreasAsync(customer_ID, sessionId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.MonitorAreas, sessionId));

        _logger.LogStartOperation("Starting get monitor areas from Cad");

        try
        {
            var response = await _child.GetMonitorAreasAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Received monitor areas from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting monitor areas from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas monitorAreas)
    {
        return SetMonitorAreasAsync(customer_ID, sessionId, monitorAreas, CancellationToken.None);
    }

    public async Task<SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId,
        MonitorAreas monitorAreas, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.MonitorAreas, sessionId));

        _logger.LogStartOperation("Starting set monitor areas to Cad");

        try
        {
            var response = await _child.SetMonitorAreasAsync(customer_ID, sessionId, monitorAreas, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully set monitor areas to Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error setting monitor areas to Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId,
        string user)
    {
        return GetCurrentSessionAsync(customer_ID, deviceId, user, CancellationToken.None);
    }

    public async Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID,
        string deviceId, string user, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.CurrentSession));

        _logger.LogStartOperation("Starting Cad current session retrieval");

        try
        {
            var response = await _child.GetCurrentSessionAsync(customer_ID, deviceId, user, cancellationToken);
            _logger.LogEndOperationSuccess(
                "Received Cad current session {sessionStatus}", response?.Result?.SessionStatus);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error retrieving Cad current session");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(
        string customer_ID, string sessionId)
    {
        return GetAllIncidentSummariesAsync(customer_ID, sessionId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(
        string customer_ID, string sessionId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemsOperation(ItemType.IncidentSummary));

        _logger.LogStartOperation("Starting get all incident summaries from Cad");

        try
        {
            var response = await _child.GetAllIncidentSummariesAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got all incident summaries from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting all incident summaries from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(
        string customer_ID, string sessionId,
        IEnumerable<ETaggedDispatchIncidentHandle> incidentHandles)
    {
        return GetIncidentSummariesByHandlesAsync(customer_ID, sessionId, incidentHandles, CancellationToken.None);
    }

    public async Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(
        string customer_ID, string sessionId,
        IEnumerable<ETaggedDispatchIncidentHandle> incidentHandles, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemsOperation(ItemType.IncidentSummary));

        _logger.LogStartOperation("Starting get incident summaries by handles from Cad");

        try
        {
            var response =
                await _child.GetIncidentSummariesByHandlesAsync(customer_ID, sessionId, incidentHandles,
                    cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got incident summaries by handles from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting incident summaries by handles from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID,
        string sessionId, string if_None_Match, string incidentId)
    {
        return GetMultiDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID,
        string sessionId, string if_None_Match, string incidentId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.MultiDispatchIncident, incidentId));

        _logger.LogStartOperation("Starting get multi-dispatch incident from Cad");

        try
        {
            var response =
                await _child.GetMultiDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId,
                    cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got multi-dispatch incident from Cad");
            return response;
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotModified)
        {
            _logger.LogEndOperationWarning(e, "Got not-modified getting multi-dispatch incident from Cad");
            throw;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting multi-dispatch incident from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID,
        string sessionId, string if_None_Match, string incidentId, string dispatchId)
    {
        return GetSingleDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID,
        string sessionId, string if_None_Match, string incidentId, string dispatchId,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.SingleDispatchIncident, incidentId)
            .RequestETag(if_None_Match));

        _logger.LogStartOperation("Starting get single-dispatch incident from Cad");

        try
        {
            var response = await _child.GetSingleDispatchIncidentAsync(customer_ID, sessionId, if_None_Match,
                incidentId, dispatchId, cancellationToken);
            using var __ = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got single-dispatch incident from Cad");
            return response;
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotModified)
        {
            _logger.LogEndOperationWarning(e, "Got not-modified getting single-dispatch incident from Cad");
            throw;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting single-dispatch incident from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId,
        string if_None_Match,
        string incidentId, string dispatchId)
    {
        return GetIncidentSummaryAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId,
        string if_None_Match,
        string incidentId, string dispatchId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.IncidentSummary, incidentId)
            .RequestETag(if_None_Match));

        _logger.LogStartOperation("Starting get incident summary from Cad");

        try
        {
            var response = await _child.GetIncidentSummaryAsync(customer_ID, sessionId, if_None_Match, incidentId,
                dispatchId, cancellationToken);

            using var __ = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got incident summary from Cad");
            return response;
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotModified)
        {
            _logger.LogEndOperationWarning(e, "Got not-modified getting incident summary from Cad");
            throw;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting incident summary from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, AddCommentParams comment)
    {
        return _child.AddIncidentCommentAsync(customer_ID, sessionId, incidentId, dispatchId, comment);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, AddCommentParams comment, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.IncidentComment, incidentId));

        _logger.LogStartOperation("Starting add incident comment to Cad");

        try
        {
            var response = await _child.AddIncidentCommentAsync(customer_ID, sessionId, incidentId, dispatchId,
                comment, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added incident comment to Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error adding incident comment to Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId,
        BaseUnitHandle unit)
    {
        return DispatchUnitToIncidentAsync(customer_ID, sessionId, incidentId, dispatchId, unit, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID,
        string sessionId, string incidentId,
        string dispatchId, BaseUnitHandle unit, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.Assignment, incidentId));

        _logger.LogStartOperation("Starting dispatch unit to incident to Cad");

        try
        {
            var response =
                await _child.DispatchUnitToIncidentAsync(customer_ID, sessionId, incidentId, dispatchId, unit,
                    cancellationToken);
            _logger.LogEndOperationSuccess("Successfully dispatched unit to incident to Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error dispatching unit to incident to Cad");
            throw;
        }
    }

    public Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId)
    {
        return GenerateAndAssignIncidentReportNumberAsync(customer_ID, sessionId, incidentId, dispatchId,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID,
        string sessionId, string incidentId,
        string dispatchId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.ReportNumber, incidentId));

        _logger.LogStartOperation("Starting generate and assign report number to CAD incident");

        try
        {
            var response =
                await _child.GenerateAndAssignIncidentReportNumberAsync(customer_ID, sessionId, incidentId, dispatchId,
                    cancellationToken);
            _logger.LogEndOperationSuccess(
                "Successfully generated and assigned report number to CAD incident");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error generating and assigning report number to CAD incident");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID,
        string sessionId)
    {
        return GetAllUnitSummariesAsync(customer_ID, sessionId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID,
        string sessionId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemsOperation(ItemType.UnitSummary));

        _logger.LogStartOperation("Starting get all unit summaries from Cad");

        try
        {
            var response = await _child.GetAllUnitSummariesAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got all unit summaries from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting all unit summaries from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID,
        string sessionId, IEnumerable<ETaggedUnitHandle> unitHandles)
    {
        return GetUnitSummariesByHandlesAsync(customer_ID, sessionId, unitHandles, CancellationToken.None);
    }

    public async Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(
        string customer_ID, string sessionId, IEnumerable<ETaggedUnitHandle> unitHandles,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemsOperation(ItemType.UnitSummary));

        _logger.LogStartOperation("Starting get unit summaries by handles from Cad");

        try
        {
            var response =
                await _child.GetUnitSummariesByHandlesAsync(customer_ID, sessionId, unitHandles, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got unit summaries by handles from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting unit summaries by handles from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match,
        string unitId)
    {
        return GetUnitAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);
    }


    public async Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match,
        string unitId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.Unit, unitId)
            .RequestETag(if_None_Match));

        _logger.LogStartOperation("Starting get unit from Cad");

        try
        {
            var response =
                await _child.GetUnitAsync(customer_ID, sessionId, if_None_Match, unitId, cancellationToken);
            using var __ = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got unit from Cad");
            return response;
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotModified)
        {
            _logger.LogEndOperationWarning(e, "Got not-modified getting unit from Cad");
            throw;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting unit from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId,
        string if_None_Match,
        string unitId)
    {
        return GetUnitSummaryAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId,
        string if_None_Match,
        string unitId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.UnitSummary, unitId)
            .RequestETag(if_None_Match));

        _logger.LogStartOperation("Starting get unit summary from Cad");

        try
        {
            var response = await _child.GetUnitSummaryAsync(customer_ID, sessionId, if_None_Match, unitId,
                cancellationToken);
            using var __ = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got unit summary from Cad");
            return response;
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotModified)
        {
            _logger.LogEndOperationWarning(e, "Got not-modified getting unit summary from Cad");
            throw;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting unit summary from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId,
        string unitId,
        UnitStatusUpdate statusUpdate)
    {
        return UpdateUnitStatusAsync(customer_ID, sessionId, unitId, statusUpdate, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId,
        string unitId, UnitStatusUpdate statusUpdate, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.UnitStatus, unitId));

        _logger.LogStartOperation("Starting updating unit status to Cad");

        try
        {
            var response =
                await _child.UpdateUnitStatusAsync(customer_ID, sessionId, unitId, statusUpdate, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated unit status to Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error updating unit status to Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID)
    {
        return GetMyUnitAsync(customer_ID, CancellationToken.None);
    }

    public async Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.MyUnit));

        _logger.LogStartOperation("Starting get my unit from Cad");

        try
        {
            var response = await _child.GetMyUnitAsync(customer_ID, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got my unit from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting my unit from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId)
    {
        return GetResponseAsync(customer_ID, correlationId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.CadResponse));

        _logger.LogStartOperation("Starting get response from Cad");

        try
        {
            var response = await _child.GetResponseAsync(
                customer_ID,
                correlationId,
                cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got response from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting response from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint location)
    {
        return GetPremiseHazardsByLocationAsync(location, CancellationToken.None);
    }

    public async Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint location,
        CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.PremiseHazards));

        _logger.LogStartOperation("Starting get premise hazards from Cad");

        try
        {
            var response = await _child.GetPremiseHazardsByLocationAsync(location, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got premise hazard from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting premise hazard from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(
        IEnumerable<string> premiseHazardAttachmentPaths)
    {
        return GetPremiseHazardAttachmentsByPathsAsync(premiseHazardAttachmentPaths, CancellationToken.None);
    }

    public async Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>>
        GetPremiseHazardAttachmentsByPathsAsync(IEnumerable<string> premiseHazardAttachmentPaths,
            CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.PremiseHazardAttachments));

        _logger.LogStartOperation("Starting get premise hazard attachment from Cad");

        try
        {
            var response =
                await _child.GetPremiseHazardAttachmentsByPathsAsync(premiseHazardAttachmentPaths, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got premise hazard attachment from Cad");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error getting premise hazard attachment from Cad");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId,
        CreateIncidentRequest body)
    {
        return CreateIncidentAsync(customer_ID, sessionId, body, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId,
        CreateIncidentRequest body, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.CreateIncident));
        
        _logger.LogStartOperation("Starting request create cad incident");

        try
        {
            var response = await _child.CreateIncidentAsync(customer_ID, sessionId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully requested cad incident creation");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to request cad incident creation");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        IncidentTypeUpdate body)
    {
        return UpdateIncidentTypeAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        IncidentTypeUpdate body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting update incident type");

        try
        {
            var response = await _child
                .UpdateIncidentTypeAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Sucessfully updated incident type");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to update incident type");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID,
        string sessionId,
        string incidentId,
        string dispatchId,
        Address body)
    {
        return UpdateIncidentAddressAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID,
        string sessionId,
        string incidentId,
        string dispatchId,
        Address body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting update incident location");

        try
        {
            var response = await _child
                .UpdateIncidentAddressAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated incident location");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to update incident location");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        Subject body)
    {
        return AddSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        Subject body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting add subject");

        try
        {
            var response = await _child
                .AddSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added subject");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to add subject");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string subjectId, Subject body)
    {
        return UpdateSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, body,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string subjectId, Subject body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting update subject");

        try
        {
            var response = await _child
                .UpdateSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated subject");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to update subject");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string subjectId)
    {
        return DeleteSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string subjectId, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting delete subject");

        try
        {
            var response = await _child
                .DeleteSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully deleted subject");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to delete subject");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        InvolvedVehicle body)
    {
        return AddVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId,
        InvolvedVehicle body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Start add vehicle");

        try
        {
            var response =
                await _child.AddVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added vehicle");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to add vehicle");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string vehicleId, InvolvedVehicle body)
    {
        return UpdateVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, body,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string vehicleId, InvolvedVehicle body, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting update vehicle");

        try
        {
            var response = await _child
                .UpdateVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully update vehicle");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to update vehicle");
            throw;
        }
    }

    public Task<SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string vehicleId)
    {
        return DeleteVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId,
        string incidentId,
        string dispatchId, string vehicleId, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting delete vehicle");

        try
        {
            var response = await _child
                .DeleteVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully deleted vehicle");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to delete vehicle");
            throw;
        }
    }

    public Task<SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(
        string customer_ID, string sessionId, IncidentAddressSearchRequest body)
    {
        return FindPreviousIncidentsByLocationAsync(customer_ID, sessionId, body, CancellationToken.None);
    }

    public Task<SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(
        string customer_ID, string sessionId, IncidentAddressSearchRequest body, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId,
        string incidentId, string dispatchId)
    {
        return GenerateAndAssignIncidentReportNumberV2Async(customer_ID, sessionId, incidentId, dispatchId,
            CancellationToken.None);
    }

    public async Task<SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID,
        string sessionId, string incidentId,
        string dispatchId, CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.ReportNumber, incidentId));

        _logger.LogStartOperation("Starting generate and assign report number to CAD incident");

        try
        {
            var response =
                await _child.GenerateAndAssignIncidentReportNumberV2Async(customer_ID, sessionId, incidentId, dispatchId,
                    cancellationToken);
            _logger.LogEndOperationSuccess(
                "Successfully requested CAD incident report number generation");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error generating and assigning report number to CAD incident");
            throw;
        }
    }

    public Task<SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body,
        CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<CADProvisioning>> GetProvisioningAsync()
    {
        return GetProvisioningAsync(CancellationToken.None);
    }

    public async Task<SwaggerResponse<CADProvisioning>> GetProvisioningAsync(CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.ProvisioningData));

        _logger.LogStartOperation("Starting fetch cad configuration");

        try
        {
            var response = await _child.GetProvisioningAsync(cancellationToken);
            _logger.LogEndOperationSuccess(
                "Successfully got cad configuration");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get cad configuration");
            throw;
        }
    }

    public Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async()
    {
        return GetProvisioningV2Async(CancellationToken.None);
    }

    public async Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async(CancellationToken cancellationToken)
    {
        using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.ProvisioningData));

        _logger.LogStartOperation("Starting fetch cad configuration");

        try
        {
            var response = await _child.GetProvisioningV2Async(cancellationToken);
            _logger.LogEndOperationSuccess(
                "Successfully got cad configuration");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get cad configuration");
            throw;
        }
    }

    public Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency,
        CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId,
        string user)
    {
        return GetCurrentStatusAsync(customer_ID, deviceId, user, CancellationToken.None);
    }

    public async Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID,
        string deviceId, string user, CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Starting get current status");

        try
        {
            var response = await _child.GetCurrentStatusAsync(customer_ID, deviceId, user, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got current status");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get current status");
            throw;
        }
    }
}

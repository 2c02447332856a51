/*
 * Wraps a CAD gateway client and passes every ICadClient call to it with the same arguments and
 * cancellation token, returning its response or exception as is. Each logged call opens a server
 * scope through BeginServerScope, whose builder lambda sets the operation kind (create, get,
 * get-many, send or delete), the item type and, where the call has one, an item ID, incident ID or
 * request ETag. Inside that scope it logs a start entry and then one of three endings: success, a
 * not-modified warning for conditional reads, or a failure before rethrowing. The overloads
 * without a token pass CancellationToken.None to the overload that takes one, so both entry
 * points share one logging path. Conditional reads also open a nested scope holding the response
 * ETag, but only once the child has returned.
 */
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Threading;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

// ReSharper disable once InconsistentNaming
public partial class LoggingCadClient(CadClient child, Microsoft.Extensions.Logging.ILogger<LoggingCadClient> logger)
    : LoggingClientBase(LoggingServiceName.Cad, logger), ICadClient
{
    /// <summary>
    /// Typed as ICadClient although the constructor takes the concrete CadClient, so only a
    /// CadClient or a subclass can be wrapped here. Every method in the class delegates to this one
    /// instance and never swaps or recreates it.
    /// </summary>
    private readonly ICadClient _child = child;

    /// <summary>
    /// Token-free liveness overload. It passes CancellationToken.None, so the probe can't be
    /// cancelled from this entry point.
    /// </summary>
    public Task<SwaggerResponse> CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);
    
    /// <summary>
    /// Goes straight to the child with no scope and no start or end entry. A liveness probe leaves
    /// nothing in these logs, and any exception reaches the caller unlogged by this class.
    /// </summary>
    public Task<SwaggerResponse> CheckLivenessAsync(CancellationToken cancellationToken) =>
        _child.CheckLivenessAsync(cancellationToken);

    /// <summary>
    /// Supplies CancellationToken.None and routes through the logged overload below, so book-on is
    /// logged the same way whichever overload is called.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams bookOnParams) =>
        BookOnAsync(customer_ID, bookOnParams, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams bookOnParams, CancellationToken cancellationToken)
    {
        // The builder records a create operation on the CAD session item type without an item ID.
        // The scope is a using declaration, so it stays open until the method exits, including
        // while the catch block logs. A failure entry therefore carries the same scope values as
        // the start entry.
        using var scope = BeginServerScope(s => s.CreateItemOperation(ItemType.CadSession));
        // Written after the scope is opened, so the start entry is logged while the operation's
        // scope is active.
        _logger.LogStartOperation("Starting Cad book on");

        try
        {
            // Awaiting inside the try means both a synchronous throw from the child and a faulted
            // task end up in the catch below.
            var response = await _child.BookOnAsync(customer_ID, bookOnParams, cancellationToken);
            // The response's StatusCode fills the {status} placeholder, so a book-on that returns
            // without throwing still records which status the gateway gave.
            _logger.LogEndOperationSuccess("Received Cad book-on with status {status}", response.StatusCode);
            return response;
        }
        catch (System.Exception ex)
        {
            // The failure is logged with the exception object itself, so its type, message and
            // stack go into the entry.
            _logger.LogEndOperationFailure(ex, "Error booking onto Cad");
            // A bare throw rethrows the same exception with its original stack trace. Logging
            // never swallows or replaces an error, and callers see exactly what the child threw.
            throw;
        }
    }

    /// <summary>
    /// Token-free session read. It delegates to the token-taking overload so the session ID still
    /// reaches the scope.
    /// </summary>
    public Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId) =>
        GetSessionAsync(customer_ID, sessionId, CancellationToken.None);
    
    public async Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId, CancellationToken cancellationToken)
    {
        // A get operation keyed by sessionId, so the start, success and failure entries of one
        // read can be tied to that session.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadSession, sessionId));
        _logger.LogStartOperation("Starting Cad session retrieval");

        try
        {
            var response = await _child.GetSessionAsync(customer_ID, sessionId, cancellationToken);
            // The {id} value comes from the sessionId argument, not from the response. The entry
            // is written the same way whatever the response body holds.
            _logger.LogEndOperationSuccess("Received Cad session id {id}", sessionId);
            return response;
        }
        catch (System.Exception ex)
        {
            // The failure entry repeats sessionId as a message argument as well as in the scope,
            // so it still shows the session if scope values aren't rendered.
            _logger.LogEndOperationFailure(ex, "Error retrieving Cad session id {id}", sessionId);
            throw;
        }
    }

    /// <summary>
    /// Passes CancellationToken.None on to the logged book-off overload.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams bookOffParams) =>
        BookOffAsync(customer_ID, sessionId, bookOffParams, CancellationToken.None);
    
    public async Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams bookOffParams, CancellationToken cancellationToken)
    {
        // Book-off is recorded as a delete of the CAD session named by sessionId, the counterpart
        // of book-on's create on the same item type.
        using var scope = BeginServerScope(s => s.DeleteItemOperation(ItemType.CadSession,sessionId));
        _logger.LogStartOperation("Starting Cad book off");

        try
        {
            var response = await _child.BookOffAsync(customer_ID, sessionId, bookOffParams, cancellationToken);
            // As with book-on, the status code of the reply is logged on success. The
            // AsyncCorrelation body is returned without being read.
            _logger.LogEndOperationSuccess("Received Cad book-off with status {status}", response.StatusCode);
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error booking off Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free read of the monitor areas. It delegates so the call is scoped and logged.
    /// </summary>
    public Task<SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId) =>
        GetMonitorAreasAsync(customer_ID, sessionId, CancellationToken.None);

    public async Task<SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId, CancellationToken cancellationToken)
    {
        // Scoped as a get on the CAD mapping item type, with sessionId as the item ID.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadMonitorAreas, sessionId));
        _logger.LogStartOperation("Starting get monitor areas from Cad");

        try
        {
            var response = await _child.GetMonitorAreasAsync(customer_ID, sessionId, cancellationToken);
            // Nothing from the returned areas is logged. Only the fact that the call finished
            // without an exception is recorded.
            _logger.LogEndOperationSuccess("Received monitor areas from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting monitor areas from Cad");
            throw;
        }
    }

    /// <summary>
    /// Delegates the write with CancellationToken.None.
    /// </summary>
    public Task<SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas monitorAreas) =>
        SetMonitorAreasAsync(customer_ID, sessionId, monitorAreas, CancellationToken.None);
        
    public async Task<SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas monitorAreas, CancellationToken cancellationToken)
    {
        // A send operation on the same CAD mapping item type as the read and keyed the same way,
        // so reads and writes of monitor areas can be grouped by item type in the logs.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadMonitorAreas, sessionId));
        _logger.LogStartOperation("Starting set monitor areas to Cad");

        try
        {
            // The monitorAreas body goes to the child unchanged. The reply is a plain
            // SwaggerResponse with no typed result.
            var response = await _child.SetMonitorAreasAsync(customer_ID, sessionId, monitorAreas, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully set monitor areas to Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error setting monitor areas to Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload. It keeps deviceId and user in the same order for the logged overload.
    /// </summary>
    public Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID,
        string deviceId, string user) => 
        GetCurrentSessionAsync(customer_ID, deviceId, user, CancellationToken.None);
    
    public async Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId, string user,
        CancellationToken cancellationToken)
    {
        // A get operation with no item ID. The lookup arguments, deviceId and user, go only to the
        // child and are never put into the scope.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadCurrentSession));
        _logger.LogStartOperation("Starting Cad current session retrieval");
        
        try
        {
            var response = await _child.GetCurrentSessionAsync(customer_ID, deviceId, user, cancellationToken);
            // Null-conditional access means a null response or a null Result logs a null session
            // status instead of throwing. Whatever the child returned, null included, is handed
            // back unchanged.
            _logger.LogEndOperationSuccess("Received Cad current session {sessionStatus}", response?.Result?.SessionStatus);
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error retrieving Cad current session");
            throw;
        }
    }

    /// <summary>
    /// Delegates with CancellationToken.None.
    /// </summary>
    public Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId) =>
        GetAllIncidentSummariesAsync(customer_ID, sessionId, CancellationToken.None);

    public async Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId, CancellationToken cancellationToken)
    {
        // A get-many operation on the incident summary list type. sessionId is passed to the child
        // but is not part of the scope.
        using var scope = BeginServerScope(s => s.GetItemsOperation(ItemType.CadIncidentSummary));
        _logger.LogStartOperation("Starting get all incident summaries from Cad");

        try
        {
            // The collection is returned as received, and the success entry does not record how
            // many summaries came back.
            var response = await _child.GetAllIncidentSummariesAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got all incident summaries from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting all incident summaries from Cad");
            throw;
        }
    }
    
    /// <summary>
    /// Token-free overload. The handles sequence is passed along as the same reference.
    /// </summary>
    public Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedDispatchIncidentHandle> incidentHandles) =>
        GetIncidentSummariesByHandlesAsync(customer_ID, sessionId, incidentHandles, CancellationToken.None);

    public async Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedDispatchIncidentHandle> incidentHandles, CancellationToken cancellationToken)
    {
        // Same item type and operation kind as the get-all summaries call, so the two differ in
        // the logs only by their message text.
        using var scope = BeginServerScope(s => s.GetItemsOperation(ItemType.CadIncidentSummary));
        _logger.LogStartOperation("Starting get incident summaries by handles from Cad");

        try
        {
            // incidentHandles is never enumerated here. A lazily built sequence is evaluated only
            // by the child, and only once by this layer's doing.
            var response = await _child.GetIncidentSummariesByHandlesAsync(customer_ID, sessionId, incidentHandles, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got incident summaries by handles from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting incident summaries by handles from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload. if_None_Match is forwarded as given, null included.
    /// </summary>
    public Task<SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(
        string customer_ID, string sessionId, string if_None_Match, string incidentId) =>
        GetMultiDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, CancellationToken.None);

    public async Task<SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, CancellationToken cancellationToken)
    {
        // Scoped as a get on the multi-dispatch incident type, with incidentId as the item ID.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadMultiDispatchIncident, incidentId));
        _logger.LogStartOperation("Starting get multi-dispatch incident from Cad");

        try
        {
            // if_None_Match goes to the child unchanged. When the gateway answers not-modified,
            // the child's ApiException with status 304 is handled by the first catch below.
            var response = await _child.GetMultiDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got multi-dispatch incident from Cad");
            return response;
        }
        catch (ApiException x) when (x.StatusCode == HttpStatusCode.NotModified)
        {
            // The exception filter selects only a 304 ApiException, so an unchanged incident is
            // logged as a warning rather than a failure. It is still rethrown, so callers must
            // handle it. This clause has to stay above the general catch, or the compiler rejects
            // it as unreachable.
            _logger.LogEndOperationWarning(x, "Got not-modified getting multi-dispatch incident from Cad");
            throw;
        }

        catch (System.Exception ex)
        {
            // Everything else ends up here, including ApiExceptions with any status other than
            // 304.
            _logger.LogEndOperationFailure(ex, "Error getting multi-dispatch incident from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload. It keeps incidentId and dispatchId in order for the logged overload.
    /// </summary>
    public Task<SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(
        string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId) =>
        GetSingleDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, CancellationToken.None);

    public async Task<SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, CancellationToken cancellationToken)
    {
        // Besides incidentId, the builder attaches the caller's if_None_Match as the request ETag.
        // The not-modified warning can then be read against the tag that was sent.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadSingleDispatchIncident, incidentId).RequestETag(if_None_Match));
        _logger.LogStartOperation("Starting get single-dispatch incident from Cad");

        try
        {
            // dispatchId goes only to the child, so reads of different dispatches of one incident
            // carry the same scope values.
            var response = await _child.GetSingleDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, cancellationToken);
        
            // A nested scope holding the ETag read from the response is opened only after the
            // child succeeds. It lasts to the end of the try block, so only the success entry
            // carries both the request and response ETags. The not-modified and failure paths
            // never see a response ETag.
            using var responseScope = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            // Has to stay after the response scope is opened. Moving it above would drop the
            // response ETag from the success entry.
            _logger.LogEndOperationSuccess("Successfully got single-dispatch incident from Cad");
        
            return response;
        }
        catch (ApiException x) when (x.StatusCode == HttpStatusCode.NotModified)
        {
            // The warning is logged under the outer scope only, because no response exists on this
            // path.
            _logger.LogEndOperationWarning(x, "Got not-modified getting single-dispatch incident from Cad");
            throw;
        }

        catch (System.Exception ex)
        {
            // Covers transport errors, cancellations and every non-304 API error for the
            // single-dispatch read.
            _logger.LogEndOperationFailure(ex, "Error getting single-dispatch incident from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for a single incident summary.
    /// </summary>
    public Task<SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(
        string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId) =>
        GetIncidentSummaryAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, CancellationToken.None);

    public async Task<SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, CancellationToken cancellationToken)
    {
        // Scoped on the incident summary list item type, keyed by incidentId and carrying the
        // request ETag. This is the same shape as the single-dispatch read.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadIncidentSummary, incidentId).RequestETag(if_None_Match));
        _logger.LogStartOperation("Starting get incident summary from Cad");

        try
        {
            // dispatchId is forwarded but, as in the other incident reads, it is not put into the
            // scope.
            var response = await _child.GetIncidentSummaryAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, cancellationToken);
        
            // The response ETag scope is opened before the success entry so that entry carries it.
            // It closes when the try block ends, before the response is consumed by the caller.
            using var responseScope = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got incident summary from Cad");
        
            return response;
        }
        catch (ApiException x) when (x.StatusCode == HttpStatusCode.NotModified)
        {
            // A 304 for the summary is logged as a warning and rethrown unchanged.
            _logger.LogEndOperationWarning(x, "Got not-modified getting incident summary from Cad");
            throw;
        }

        catch (System.Exception ex)
        {
            // Any other exception from the summary read is logged as a failure and then rethrown.
            _logger.LogEndOperationFailure(ex, "Error getting incident summary from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for adding a comment. It delegates with CancellationToken.None to the
    /// logged overload below.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId, AddCommentParams comment) =>
        AddIncidentCommentAsync(customer_ID, sessionId, incidentId, dispatchId, comment, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, AddCommentParams comment, CancellationToken cancellationToken)
    {
        // A create operation on the incident's comment collection, with incidentId as the item ID.
        using var scope = BeginServerScope(s => s.CreateItemOperation(ItemType.CadIncidentComment, incidentId));
        _logger.LogStartOperation("Starting add incident comment to Cad");
        
        try
        {
            // The comment body goes to the child unchanged. The AsyncCorrelation reply is returned
            // unread, and only completion is logged.
            var response = await _child.AddIncidentCommentAsync(customer_ID, sessionId, incidentId, dispatchId, comment, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added incident comment to Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error adding incident comment to Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for dispatching a unit. It delegates to the logged version.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle unit) =>
        DispatchUnitToIncidentAsync(customer_ID, sessionId, incidentId, dispatchId, unit, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle unit, CancellationToken cancellationToken)
    {
        // Logged as a send to the incident's unit collection, keyed by incidentId. The unit handle
        // being dispatched is not put into the scope.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadDispatchUnitToIncident, incidentId));
        _logger.LogStartOperation("Starting dispatch unit to incident to Cad");
        
        try
        {
            // The BaseUnitHandle goes through untouched, and the reply's correlation body is not
            // inspected.
            var response = await _child.DispatchUnitToIncidentAsync(customer_ID, sessionId, incidentId, dispatchId, unit, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully dispatched unit to incident to Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error dispatching unit to incident to Cad");
            throw;
        }
    }

    /// <summary>
    /// Delegates report-number generation with CancellationToken.None.
    /// </summary>
    public Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId) =>
        GenerateAndAssignIncidentReportNumberAsync(customer_ID, sessionId, incidentId, dispatchId, CancellationToken.None);

    public async Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, CancellationToken cancellationToken)
    {
        // A send operation on the incident report item type, keyed by incidentId. The V2 method
        // further down opens the same scope, so its return type and message text are what set it
        // apart.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadGenerateReportNumber, incidentId));
        _logger.LogStartOperation("Starting generate and assign report number to CAD incident");
        
        try
        {
            // Returns a plain SwaggerResponse. Nothing from the reply is logged beyond completion.
            var response = await _child.GenerateAndAssignIncidentReportNumberAsync(customer_ID, sessionId, incidentId, dispatchId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully generated and assigned report number to CAD incident");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error generating and assigning report number to CAD incident");
            throw;
        }
    }
    
    /// <summary>
    /// Token-free overload for all unit summaries.
    /// </summary>
    public Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID,
        string sessionId) => GetAllUnitSummariesAsync(customer_ID, sessionId, CancellationToken.None);

    public async Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID, string sessionId, CancellationToken cancellationToken)
    {
        // A get-many on the unit summary list type with no ID. sessionId is left out of the scope.
        using var scope = BeginServerScope(s => s.GetItemsOperation(ItemType.CadUnitSummary));
        _logger.LogStartOperation("Starting get all unit summaries from Cad");

        try
        {
            // The summaries are returned as received, and no count or ETag from them is logged.
            var response = await _child.GetAllUnitSummariesAsync(customer_ID, sessionId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got all unit summaries from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting all unit summaries from Cad");
            throw;
        }
    }
    
    /// <summary>
    /// Token-free overload. unitHandles is passed along by reference.
    /// </summary>
    public Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID,
        string sessionId, IEnumerable<ETaggedUnitHandle> unitHandles) =>
        GetUnitSummariesByHandlesAsync(customer_ID, sessionId, unitHandles, CancellationToken.None);

    public async Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedUnitHandle> unitHandles, CancellationToken cancellationToken)
    {
        // Shares its scope with the get-all unit summaries call, so only the message text
        // separates the two in the logs.
        using var scope = BeginServerScope(s => s.GetItemsOperation(ItemType.CadUnitSummary));
        _logger.LogStartOperation("Starting get unit summaries by handles from Cad");

        try
        {
            // unitHandles is never enumerated in this class, so a deferred sequence is evaluated
            // only inside the child.
            var response = await _child.GetUnitSummariesByHandlesAsync(customer_ID, sessionId, unitHandles, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got unit summaries by handles from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting unit summaries by handles from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free unit read. The conditional ETag argument is preserved.
    /// </summary>
    public Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId,
        string if_None_Match, string unitId) => 
        GetUnitAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);

    public async Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, CancellationToken cancellationToken)
    {
        // Get operation on the CAD unit type, keyed by unitId, with the caller's if_None_Match
        // recorded as the request ETag.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadUnit, unitId).RequestETag(if_None_Match));
        _logger.LogStartOperation("Starting get unit from Cad");

        try
        {
            // A 304 from the gateway arrives as an ApiException and is caught by the filtered
            // clause below, not returned as a response.
            var response = await _child.GetUnitAsync(customer_ID, sessionId, if_None_Match, unitId, cancellationToken);
        
            // The response ETag scope is opened only on this success path and is closed when the
            // try block exits.
            using var responseScope = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got unit from Cad");
        
            return response;
        }
        catch (ApiException x) when (x.StatusCode == HttpStatusCode.NotModified)
        {
            // Not-modified for a unit is a warning, not a failure, and the exception still
            // propagates to the caller.
            _logger.LogEndOperationWarning(x, "Got not-modified getting unit from Cad");
            throw;
        }

        catch (System.Exception ex)
        {
            // Failure path for every exception other than a 304 ApiException.
            _logger.LogEndOperationFailure(ex, "Error getting unit from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for a single unit summary.
    /// </summary>
    public Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID,
        string sessionId, string if_None_Match, string unitId) =>
        GetUnitSummaryAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);

    public async Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, CancellationToken cancellationToken)
    {
        // Scoped on the unit summary list type, keyed by unitId and carrying the request ETag, the
        // same shape as the single-unit read.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadUnitSummary, unitId).RequestETag(if_None_Match));
        _logger.LogStartOperation("Starting get unit summary from Cad");

        try
        {
            // if_None_Match and unitId go to the child exactly as received.
            var response = await _child.GetUnitSummaryAsync(customer_ID, sessionId, if_None_Match, unitId, cancellationToken);
        
            // Only successful summary reads get the response ETag in scope. The success entry
            // below is the only one written inside that scope.
            using var responseScope = _logger.NewScope(s => s.ResponseETag(response.GetETag()));
            _logger.LogEndOperationSuccess("Successfully got unit summary from Cad");
        
            return response;
        }
        catch (ApiException x) when (x.StatusCode == HttpStatusCode.NotModified)
        {
            // A 304 for the summary is logged as a warning and then rethrown.
            _logger.LogEndOperationWarning(x, "Got not-modified getting unit summary from Cad");
            throw;
        }

        catch (System.Exception ex)
        {
            // Non-304 API errors and other exceptions from the summary read are logged here.
            _logger.LogEndOperationFailure(ex, "Error getting unit summary from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free status update. It delegates so the change is scoped and logged.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId,
        string unitId, UnitStatusUpdate statusUpdate) =>
        UpdateUnitStatusAsync(customer_ID, sessionId, unitId, statusUpdate, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId, string unitId, UnitStatusUpdate statusUpdate, CancellationToken cancellationToken)
    {
        // A send on the unit status item type, keyed by unitId. The statusUpdate body is not
        // written to the scope or the log.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadUnitStatus, unitId));
        _logger.LogStartOperation("Starting updating unit status to Cad");

        try
        {
            // The update goes to the child unchanged. The correlation reply is returned unread.
            var response = await _child.UpdateUnitStatusAsync(customer_ID, sessionId, unitId, statusUpdate, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated unit status to Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error updating unit status to Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload taking only customer_ID.
    /// </summary>
    public Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID) => 
        GetMyUnitAsync(customer_ID, CancellationToken.None);
    
    public async Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID, CancellationToken cancellationToken)
    {
        // No item ID is given. The child receives only customer_ID, which this layer doesn't put
        // into the scope.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadMyUnit));
        _logger.LogStartOperation("Starting get my unit from Cad");

        try
        {
            // The returned unit is not inspected or logged. Its body and any ETag pass through
            // untouched.
            var response = await _child.GetMyUnitAsync(customer_ID, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got my unit from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting my unit from Cad");
            throw;
        }
    }

    /// <summary>
    /// Delegates the response lookup with CancellationToken.None.
    /// </summary>
    public Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId) =>
        GetResponseAsync(customer_ID, correlationId, CancellationToken.None);

    public async Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId, CancellationToken cancellationToken)
    {
        // Get operation on the CAD response type with no item ID. correlationId goes only to the
        // child.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadResponse));
        _logger.LogStartOperation("Starting get response from Cad");

        try
        {
            // The Response payload comes back unread, and success means only that no exception was
            // thrown.
            var response = await _child.GetResponseAsync(customer_ID, correlationId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got response from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting response from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free hazard lookup by map point.
    /// </summary>
    public Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint location) => 
        GetPremiseHazardsByLocationAsync(location, CancellationToken.None);

    public async Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint location, CancellationToken cancellationToken)
    {
        // The call has no customer or session argument, and the location is not added to the
        // scope, so only the item type identifies it.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadPremiseHazards));
        _logger.LogStartOperation("Starting get premise hazards from Cad");

        try
        {
            var response = await _child.GetPremiseHazardsByLocationAsync(location, cancellationToken);
            // MapPoint is forwarded as is. The hazards in the reply are not counted or logged.
            _logger.LogEndOperationSuccess("Successfully got premise hazard from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting premise hazard from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for attachment lookups. The paths sequence is passed along by reference.
    /// </summary>
    public Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(
        IEnumerable<string> premiseHazardAttachmentPaths) =>
        GetPremiseHazardAttachmentsByPathsAsync(premiseHazardAttachmentPaths, CancellationToken.None);

    public async Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>>
        GetPremiseHazardAttachmentsByPathsAsync(IEnumerable<string> premiseHazardAttachmentPaths,
            CancellationToken cancellationToken)
    {
        // Scoped as a get on the premise hazard attachment type with no ID. The attachment paths
        // go only to the child.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.PremiseHazardAttachment));
        _logger.LogStartOperation("Starting get premise hazard attachment from Cad");

        try
        {
            // The path sequence is neither enumerated nor copied here, so any deferred evaluation
            // happens inside the child.
            var response =
                await _child.GetPremiseHazardAttachmentsByPathsAsync(premiseHazardAttachmentPaths, cancellationToken);
            // The returned attachment details are not counted or logged on success.
            _logger.LogEndOperationSuccess("Successfully got premise hazard attachment from Cad");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting premise hazard attachment from Cad");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for incident creation.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(
        string customer_ID, string sessionId, CreateIncidentRequest body) =>
        CreateIncidentAsync(customer_ID, sessionId, body, CancellationToken.None);
    
    public async Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId, CreateIncidentRequest body, CancellationToken cancellationToken)
    {
        // A create operation on the CAD incident type with no ID.
        using var scope = BeginServerScope(s => s.CreateItemOperation(ItemType.CadIncident));
        _logger.LogStartOperation("Starting request create cad incident");
    
        try
        {
            // The CreateIncidentRequest body goes through unchanged. The messages speak of a
            // request because the reply is an AsyncCorrelation rather than the incident itself.
            var response = await _child.CreateIncidentAsync(customer_ID, sessionId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully requested cad incident creation");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to request cad incident creation");
            throw;
        }
    }
    
    /// <summary>
    /// Token-free overload for changing an incident's type.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(
        string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body) =>
        UpdateIncidentTypeAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    
    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body, CancellationToken cancellationToken)
    {
        // A send on the incident type item type, keyed by incidentId. dispatchId and the new type
        // are not put into the scope.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadIncidentType, incidentId));
        _logger.LogStartOperation("Starting update incident type");
    
        try
        {
            // The IncidentTypeUpdate body is forwarded unchanged, and the correlation reply is
            // returned unread.
            var response = await _child.UpdateIncidentTypeAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Sucessfully updated incident type");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to update incident type");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for changing an incident's address.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(
        string customer_ID, string sessionId, string incidentId, string dispatchId, Address body) =>
        UpdateIncidentAddressAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Address body, CancellationToken cancellationToken)
    {
        // A send on the incident address type, keyed by incidentId. The log messages call this a
        // location update.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadIncidentAddress, incidentId));
        _logger.LogStartOperation("Starting update incident location");
    
        try
        {
            // The Address body is forwarded unchanged and is not logged.
            var response = await _child.UpdateIncidentAddressAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated incident location");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to update incident location");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for adding a subject.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(
        string customer_ID, string sessionId, string incidentId, string dispatchId, Subject body) =>
        AddSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);
    
    public async Task<SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Subject body, CancellationToken cancellationToken)
    {
        // Subject and vehicle scopes add incidentId through the separate IncidentId builder step,
        // which leaves the item ID slot for the subject or vehicle. A create has no such ID yet,
        // so only the incident is recorded.
        using var scope = BeginServerScope(s =>
            s.CreateItemOperation(ItemType.CadIncidentSubject).IncidentId(incidentId));
        _logger.LogStartOperation("Starting add subject");
    
        try
        {
            // The Subject body goes to the child unchanged.
            var response = await _child.AddSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added subject");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to add subject");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for a subject update. It keeps subjectId after dispatchId, as the logged
    /// overload expects.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(
        string customer_ID,
        string sessionId,
        string incidentId,
        string dispatchId,
        string subjectId,
        Subject body) =>
        UpdateSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, body, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId, Subject body, CancellationToken cancellationToken)
    {
        // subjectId fills the item ID and incidentId sits beside it, so entries for updates to the
        // same subject can be picked out within one incident.
        using var scope = BeginServerScope(s =>
            s.SendItemOperation(ItemType.CadIncidentSubject, subjectId).IncidentId(incidentId));
        _logger.LogStartOperation("Starting update subject");
    
        try
        {
            // Neither the subject body nor dispatchId is written to the scope.
            var response = await _child.UpdateSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully updated subject");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to update subject");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for deleting a subject.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId, string subjectId) =>
        DeleteSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> DeleteSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string subjectId, CancellationToken cancellationToken)
    {
        // A delete operation keyed by subjectId, with incidentId attached as for the other subject
        // calls.
        using var scope = BeginServerScope(s =>
            s.DeleteItemOperation(ItemType.CadIncidentSubject, subjectId).IncidentId(incidentId));
        _logger.LogStartOperation("Starting delete subject");
    
        try
        {
            // Returns the child's correlation reply without reading it.
            var response = await _child.DeleteSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, subjectId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully deleted subject");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to delete subject");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for adding a vehicle.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId, InvolvedVehicle body) =>
        AddVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, InvolvedVehicle body, CancellationToken cancellationToken)
    {
        // Same pattern as adding a subject: a create with no item ID, and the incident recorded
        // through IncidentId.
        using var scope = BeginServerScope(s =>
            s.CreateItemOperation(ItemType.CadIncidentVehicle).IncidentId(incidentId));
        _logger.LogStartOperation("Start add vehicle");
    
        try
        {
            // The InvolvedVehicle body is forwarded unchanged and is not logged.
            var response = await _child.AddVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully added vehicle");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to add vehicle");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for a vehicle update.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body) =>
        UpdateVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, body, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body, CancellationToken cancellationToken)
    {
        // vehicleId is the item ID and incidentId is attached alongside it.
        using var scope = BeginServerScope(s =>
            s.SendItemOperation(ItemType.CadIncidentVehicle, vehicleId).IncidentId(incidentId));
        _logger.LogStartOperation("Starting update vehicle");
    
        try
        {
            // dispatchId and the vehicle body go only to the child.
            var response = await _child.UpdateVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully update vehicle");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to update vehicle");
            throw;
        }
    }

    /// <summary>
    /// Token-free overload for deleting a vehicle.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId,
        string incidentId, string dispatchId, string vehicleId) =>
        DeleteVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, CancellationToken cancellationToken)
    {
        // A delete keyed by vehicleId within the incident, the counterpart of the vehicle create
        // above.
        using var scope = BeginServerScope(s =>
            s.DeleteItemOperation(ItemType.CadIncidentVehicle, vehicleId).IncidentId(incidentId));
        _logger.LogStartOperation("Starting delete vehicle");

        try
        {
            // The correlation reply is returned without being inspected.
            var response = await _child.DeleteVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully deleted vehicle");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to delete vehicle");
            throw;
        }
    }

    /// <summary>
    /// Supplies CancellationToken.None to the token-taking overload of the same name. Any scope or
    /// logging for this search comes from that overload.
    /// </summary>
    public Task<SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body) =>
        FindPreviousIncidentsByLocationAsync(customer_ID, sessionId, body, CancellationToken.None);

    /// <summary>
    /// Token-free V2 overload. It delegates to the logged version below.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId) =>
        GenerateAndAssignIncidentReportNumberV2Async(customer_ID, sessionId, incidentId, dispatchId, CancellationToken.None);

    public async Task<SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId, CancellationToken cancellationToken)
    {
        // Same scope as the first report-number method. This version's reply is an
        // AsyncCorrelation rather than a plain response.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.CadGenerateReportNumber, incidentId));
        _logger.LogStartOperation("Starting generate and assign report number to CAD incident");
        
        try
        {
            var response = await _child.GenerateAndAssignIncidentReportNumberV2Async(customer_ID, sessionId, incidentId, dispatchId, cancellationToken);
            // The success message says the generation was requested, because completion here
            // returns only a correlation and not the report number.
            _logger.LogEndOperationSuccess("Successfully requested CAD incident report number generation");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error generating and assigning report number to CAD incident");
            throw;
        }
    }

    /// <summary>
    /// Token-free provisioning read.
    /// </summary>
    public Task<SwaggerResponse<CADProvisioning>> GetProvisioningAsync() => GetProvisioningAsync(CancellationToken.None);
    
    public async Task<SwaggerResponse<CADProvisioning>> GetProvisioningAsync(CancellationToken cancellationToken)
    {
       // Provisioning takes no customer or session arguments, so the scope holds only the item
       // type.
       using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadConfiguration));
 	   _logger.LogStartOperation("Starting fetch cad configuration");
 	 
       try
       {
	       // The CADProvisioning payload is returned as received and is never logged.
	       var response = await _child.GetProvisioningAsync(cancellationToken);
	       _logger.LogEndOperationSuccess ("Successfully got cad configuration");
	       return response;
       }
       catch (System.Exception ex)
       {
	       _logger.LogEndOperationFailure (ex, "Failed to get cad configuration");
	       throw;
       }
    }

    /// <summary>
    /// Token-free overload for the V2 provisioning read.
    /// </summary>
    public Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async() => GetProvisioningV2Async(CancellationToken.None);
    
    public async Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async(CancellationToken cancellationToken)
    {
       // V2 uses the same item type and the same three messages as the first provisioning read.
       // Their entries look the same, and only the response type, which isn't logged, differs.
       using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadConfiguration));
 	   _logger.LogStartOperation("Starting fetch cad configuration");
 	 
       try
       {
	       // Returns the CADProvisioningV2 payload without inspecting it.
	       var response = await _child.GetProvisioningV2Async(cancellationToken);
	       _logger.LogEndOperationSuccess ("Successfully got cad configuration");
	       return response;
       }
       catch (System.Exception ex)
       {
	       _logger.LogEndOperationFailure (ex, "Failed to get cad configuration");
	       throw;
       }
    }

    /// <summary>
    /// Token-free overload for the active plans read.
    /// </summary>
    public Task<SwaggerResponse<ActivePlans>> GetActivePlansAsync() => GetActivePlansAsync(CancellationToken.None);
    
    public async Task<SwaggerResponse<ActivePlans>> GetActivePlansAsync(CancellationToken cancellationToken)
    {
       // Get operation on the active plans type with no ID, since the call takes no arguments
       // besides the token.
       using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadActivePlans));
 	   _logger.LogStartOperation("Starting fetch cad active plans");
 	 
       try
       {
	       // The plans come back untouched. Success records only that the child did not throw.
	       var response = await _child.GetActivePlansAsync(cancellationToken);
	       _logger.LogEndOperationSuccess ("Successfully got cad active plans");
	       return response;
       }
       catch (System.Exception ex)
       {
	       _logger.LogEndOperationFailure (ex, "Failed to get active plans");
	       throw;
       }
    }

    /// <summary>
    /// Passes agencyId, user and the body on, with CancellationToken.None, to the token-taking
    /// overload of the same name.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body) =>
        ResumeRegisterAttachmentAsync(agencyId, user, body, CancellationToken.None);

    /// <summary>
    /// Token-free current-status read. It keeps the argument order for the logged overload.
    /// </summary>
    public Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user) => 
        GetCurrentStatusAsync(customer_ID, deviceId, user, CancellationToken.None);
    
    public async Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user, CancellationToken cancellationToken)
    {
        // Get operation on the CAD status type with no item ID. deviceId and user go only to the
        // child.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.CadCurrentStatus));
        _logger.LogStartOperation("Starting get current status");

        try
        {
            // The StatusResponse is returned as received, and nothing from it is logged.
            var response = await _child.GetCurrentStatusAsync(customer_ID, deviceId, user, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got current status");
            return response;
        }
        catch (System.Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to get current status");
            throw;
        }
    }

    /// <summary>
    /// Passes the arguments on with CancellationToken.None. limitRecentIncidents is nullable and is
    /// forwarded as is, null included, so any default limit is applied past this class.
    /// </summary>
    public Task<SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId,
        string user, int? limitRecentIncidents) =>
        GetCombinedDataAsync(customer_ID, deviceId, user, limitRecentIncidents, CancellationToken.None);
}

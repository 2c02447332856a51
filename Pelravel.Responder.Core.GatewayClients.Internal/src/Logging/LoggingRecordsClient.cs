/*
 * Decorates the generated records gateway client so that every call runs inside a logging scope
 * and logs a start entry, then a success or failure entry. Each public method has an overload
 * without a token that forwards with CancellationToken.None, so those calls cannot be cancelled.
 * The token overload opens a scope through the base class's BeginServerScope, tagging the
 * operation kind, item type and some request fields. It then awaits the wrapped client and logs
 * the outcome. Exceptions are logged and rethrown unchanged, and responses are passed back as
 * received.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

/// <summary>
/// Implements IRecordsClient itself, so callers can take this wrapper wherever the plain client is
/// expected. The _logger used throughout is inherited from LoggingClientBase, since it is not
/// declared here.
/// </summary>
public partial class LoggingRecordsClient : LoggingClientBase, IRecordsClient
{
    /// <summary>
    /// Every call is forwarded here after logging; this wrapper never builds or alters requests or
    /// responses itself.
    /// </summary>
    private readonly IRecordsClient _child;

    /// <summary>
    /// Takes the concrete RecordsClient rather than IRecordsClient, so the wrapped instance is
    /// always the generated client and never another IRecordsClient wrapper.
    /// </summary>
    public LoggingRecordsClient(
        ILogger<LoggingRecordsClient> logger,
        RecordsClient child)
        : base(LoggingServiceName.Records, logger)
    {
        _child = child;
    }

    public Task<SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body)
        => SendFormV3Async(formId, body, CancellationToken.None);
    public async Task<SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body, CancellationToken cancellationToken)
    {
        // The scope is held by a using declaration, so it is disposed only when the method exits,
        // after the awaited call and both log entries. The start, success and failure entries
        // therefore all carry these scope properties.
        using var scope = BeginServerScope(s => s
            .SendItemOperation(ItemType.Form, formId)
            .AddSendFormProperties(body));

        _logger.LogStartOperation("Submitting form {formId}", formId);

        try
        {
            // Success here means only that the child call returned without throwing; the
            // response's status and content are not inspected before success is logged.
            var response = await _child.SendFormV3Async(formId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted form {formId}", formId);
            return response;
        }
        catch (Exception e)
        {
            // This also catches OperationCanceledException, so a cancelled submission is logged as
            // a failure before being rethrown.
            _logger.LogEndOperationFailure(e, "Failed to submit form {formId}", formId);
            // A bare throw keeps the original exception and stack trace, so callers see exactly
            // what the child client raised.
            throw;
        }
    }

    public Task<SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string? ccRmsName)
        => HeadIncidentRecordByCaseNumberV3Async(caseNumber, ccRmsName, CancellationToken.None);
    public async Task<SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string? ccRmsName, CancellationToken cancellationToken)
    {
        // The case number is both the item key of the head operation and a separate caseNumber
        // property, so it appears twice in the scope. The ccRmsName property is added even when
        // the argument is null.
        using var scope = BeginServerScope(s => s
            .GetItemOperation(ItemType.IncidentRecordCaseNumberSearchRequest, caseNumber)
            .AddProperty("ccRmsName", ccRmsName)
            .AddProperty("caseNumber", caseNumber));

        // Unlike the form methods, these messages carry no template arguments, so the case number
        // reaches the logs only through the scope.
        _logger.LogStartOperation("Submitting incident record by case number request");

        try
        {
            // A head request returns a SwaggerResponse with no body, so only the response itself
            // is passed back.
            var response = await _child.HeadIncidentRecordByCaseNumberV3Async(caseNumber, ccRmsName, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got incident record by case number");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get incident record by case number");
            throw;
        }
    }

    public Task<SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string? ccRmsName, string id, WorkflowUpdateRequest body)
        => UpdateWorkflowStateAsync(ccRmsName, id, body, CancellationToken.None);
    public async Task<SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string? ccRmsName, string id, WorkflowUpdateRequest body, CancellationToken cancellationToken)
    {
        // The scope records this as a send operation on a form keyed by id. Neither ccRmsName nor
        // the request body is added, although both are forwarded to the child.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.Form, id));

        _logger.LogStartOperation("Updating form workflow state {formId}", id);

        try
        {
            var response = await _child.UpdateWorkflowStateAsync(ccRmsName, id, body, cancellationToken);
            // The id is logged under the {formId} placeholder, matching the scope, which treats it
            // as a form id.
            _logger.LogEndOperationSuccess("Successfully send update form workflow state request {formId}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to send update form workflow state request {formId}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body)
        => PostIncidentSearchV3Async(body, CancellationToken.None);
    public async Task<SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body, CancellationToken cancellationToken)
    {
        // Search operations have no single item, so the scope gets only the item type. The query
        // body is not added and stays out of the logs.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.IncidentRecordSearchRequest));

        _logger.LogStartOperation("Submitting incident record search");

        try
        {
            var response = await _child.PostIncidentSearchV3Async(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted incident record search");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to submit incident record search");
            throw;
        }
    }

    public Task<SwaggerResponse<FormResponse>> GetFormV3Async(string? ccRmsName, string id, Workflow? workflow, string accept_Version)
        => GetFormV3Async(ccRmsName, id, workflow, accept_Version, CancellationToken.None);
    public async Task<SwaggerResponse<FormResponse>> GetFormV3Async(string? ccRmsName, string id, Workflow? workflow, string accept_Version, CancellationToken cancellationToken)
    {
        // The accept_Version argument is logged under the formMetaVersion property name. The
        // workflow argument is forwarded to the child but not recorded in the scope.
        using var scope = BeginServerScope(s => s
            .GetItemOperation(ItemType.Form, id)
            .AddProperty("ccRmsName", ccRmsName)
            .AddProperty("formMetaVersion", accept_Version));

        _logger.LogStartOperation("Getting form {formId}", id);

        try
        {
            // All arguments are forwarded in the same order, including a null ccRmsName or
            // workflow, so this wrapper never changes what the gateway receives.
            var response = await _child.GetFormV3Async(ccRmsName, id, workflow, accept_Version, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got form {formId}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get form {formId}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body)
        => PostPersonsSearchAsync(body, CancellationToken.None);
    public async Task<SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body, CancellationToken cancellationToken)
    {
        // The scope mirrors the incident search, with only the PersonSearch item type and no
        // details from the query.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.PersonRecordSearchRequest));
        
        _logger.LogStartOperation("Submitting person record search");

        try
        {
            var response = await _child.PostPersonsSearchAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted person record search");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to submit person record search");
            throw;
        }
    }

    public Task<SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body)
        => PostVehiclesSearchAsync(body, CancellationToken.None);
    public async Task<SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body, CancellationToken cancellationToken)
    {
        // The search criteria in body are not added to the scope, so log entries identify only
        // that a vehicle search occurred.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.VehicleRecordSearchRequest));

        _logger.LogStartOperation("Submitting vehicle record search");

        try
        {
            var response = await _child.PostVehiclesSearchAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted vehicle record search");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to submit vehicle record search");
            throw;
        }
    }

    public Task<SwaggerResponse<RMSResult>> GetPersonAsync(string id)
        => GetPersonAsync(id, CancellationToken.None);
    public async Task<SwaggerResponse<RMSResult>> GetPersonAsync(string id, CancellationToken cancellationToken)
    {
        // Single-record fetches key the scope on the record id and also pass the id as the {id}
        // template argument. This lets the id be found both as a scope property and in the
        // message.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.PersonRecord, id));

        _logger.LogStartOperation("Getting person with {id}", id);

        try
        {
            var response = await _child.GetPersonAsync(id, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got person with {id}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get person with {id}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<RMSResult>> GetVehicleAsync(string id)
        => GetVehicleAsync(id, CancellationToken.None);
    public async Task<SwaggerResponse<RMSResult>> GetVehicleAsync(string id, CancellationToken cancellationToken)
    {
        // The scope uses the Vehicle item type with the id. The pattern matches the other
        // single-record getters, which differ only in item type and message text.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.VehicleRecord, id));

        _logger.LogStartOperation("Getting vehicle with {id}", id);

        try
        {
            var response = await _child.GetVehicleAsync(id, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got vehicle with {id}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get vehicle with {id}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body)
        => PostPropertiesSearchAsync(body, CancellationToken.None);
    public async Task<SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body, CancellationToken cancellationToken)
    {
        // The scope carries only the PropertySearch item type, following the same rule as the
        // other searches.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.PropertyRecordSearchRequest));

        _logger.LogStartOperation("Submitting property record search");

        try
        {
            var response = await _child.PostPropertiesSearchAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted property record search");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to submit property record search");
            throw;
        }
    }

    public Task<SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body)
        => PostOrganizationsSearchAsync(body, CancellationToken.None);
    public async Task<SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body, CancellationToken cancellationToken)
    {
        // The scope carries only the OrganizationSearch item type; the query body stays out of the
        // logs.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.OrganizationRecordSearchRequest));

        _logger.LogStartOperation("Submitting organization record search");

        try
        {
            var response = await _child.PostOrganizationsSearchAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted organization record search");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to submit organization record search");
            throw;
        }
    }

    public Task<SwaggerResponse<RMSResult>> GetPropertyAsync(string id)
        => GetPropertyAsync(id, CancellationToken.None);
    public async Task<SwaggerResponse<RMSResult>> GetPropertyAsync(string id, CancellationToken cancellationToken)
    {
        // The property fetch returns the same RMSResult type as the person, vehicle and
        // organization fetches. Only the scope's item type shows which kind was requested.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.PropertyRecord, id));

        _logger.LogStartOperation("Getting property with {id}", id);

        try
        {
            var response = await _child.GetPropertyAsync(id, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got property with {id}", id);
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get property with {id}", id);
            throw;
        }
    }

    public Task<SwaggerResponse<RMSResult>> GetOrganizationAsync(string id)
        => GetOrganizationAsync(id, CancellationToken.None);
    public async Task<SwaggerResponse<RMSResult>> GetOrganizationAsync(string id, CancellationToken cancellationToken)
    {
        // The scope is tagged with the Organization item type and the id. It stays open until
        // after the outcome below has been logged.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.OrganizationRecord, id));

        _logger.LogStartOperation("Getting organization with {id}", id);

        try
        {
            var response = await _child.GetOrganizationAsync(id, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got organization with {id}", id);
            return response;
        }
        catch (Exception e)
        {
            // As in every method here, the failure entry comes before the rethrow. An exception
            // from the child is therefore logged once by this wrapper, whatever the caller does
            // with it.
            _logger.LogEndOperationFailure(e, "Failed to get organization with {id}", id);
            throw;
        }
    }
}

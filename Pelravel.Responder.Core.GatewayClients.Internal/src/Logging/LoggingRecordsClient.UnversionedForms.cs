/*
 * Adds logging wrappers for the older records calls: form submit and upload, incident search, case
 * number lookup and form fetch. Each overload without a token passes default, which is
 * CancellationToken.None, to its token overload. That overload opens a server scope, logs the
 * start, awaits the wrapped client, logs success or failure and rethrows unchanged. The
 * ILogScopeExtensions helper supplies the scope properties for a form submission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;
public partial class LoggingRecordsClient : LoggingClientBase, IRecordsClient
{

    public Task<SwaggerResponse<FormSendResponse>> SendFormAsync(string formId, FormSendRequest body)
    {
        return SendFormAsync(formId, body, default);
    }
    
    public async Task<SwaggerResponse<FormSendResponse>> SendFormAsync(
        string formId, 
        FormSendRequest body, 
        CancellationToken cancellationToken)
    {
        // The form id keys the scope. AddSendFormProperties adds summary flags about the body
        // rather than its contents, so the request data itself stays out of the scope.
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.Form, formId).AddSendFormProperties(body));
        _logger.LogStartOperation("Submitting form {formId}", formId);
        try
        {
             var response = await _child.SendFormAsync(formId, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted form {formId}", formId);
            return response;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to submit form {formId}", formId);
            throw;
        }
    }

    [Obsolete("Use SendFormAsync instead")]
    public Task<SwaggerResponse<object>> UploadFormAsync(
        string formCategory,
        string x_pelravel_document_id,
        Form form)
    {
        return UploadFormAsync(formCategory, x_pelravel_document_id, form, default);
    }

    [Obsolete("Use SendFormAsync instead")]
    public async Task<SwaggerResponse<object>> UploadFormAsync(
        string formCategory,
        string x_pelravel_document_id,
        Form form,
        CancellationToken cancellationToken)
    {
        // Omit the form.Id from logging.
        // Form.Id is populated from the "x_pelravel_document_id" after request hydration
        // and would not be correct if we use it now.
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.Form));

        // The document id argument is the only identifier in these entries, logged under the
        // formId placeholder, because the scope carries no item key.
        _logger.LogStartOperation("Submitting form {formId}", x_pelravel_document_id);
        try
        {
             // formCategory and form are forwarded but not logged.
             var response = await _child.UploadFormAsync(formCategory, x_pelravel_document_id, form, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted form {formId}", x_pelravel_document_id);
            return response;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to submit form {formId}", x_pelravel_document_id);
            throw;
        }
    }

    public Task<SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(
        FormCategory formCategory,
        SearchQuery body)
    {
        return PostIncidentSearchAsync(formCategory, body, default);
    }

    public async Task<SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(
        FormCategory formCategory,
        SearchQuery body,
        CancellationToken cancellationToken)
    {
        // The formCategory argument is forwarded to the child but not added to the scope, so
        // entries do not show which category was searched.
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.IncidentRecordSearchRequest));

        _logger.LogStartOperation("Submitting incident record search");
        try
        {
             var response = await _child.PostIncidentSearchAsync(formCategory, body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully submitted incident record search");
            return response;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to submit incident record search");
            throw;
        }
    }

    public Task<SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber)
    {
        return GetIncidentRecordByCaseNumberAsync(caseNumber, default);
    }

    public async Task<SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber, CancellationToken cancellationToken)
    {
        // The case number lookup is scoped as a send operation with no item key, and the messages
        // carry no arguments, so the case number does not appear in this wrapper's entries.
        using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.IncidentRecordCaseNumberSearchRequest));

        _logger.LogStartOperation("Getting incident record by case number");
        try
        {
             var response = await _child.GetIncidentRecordByCaseNumberAsync(caseNumber, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got incident record by case number");
            return response;
        }
        catch(Exception ex)
        {
            // The failure entry likewise has no case number, so the exception and message text are
            // all that identify the call.
            _logger.LogEndOperationFailure(ex, "Failed to get incident record by case number");
            throw;
        }
    }

    public Task<SwaggerResponse<Form>> GetFormAsync(
        string formCategory,
        string formId,
        string accept_Version)
    {
        return GetFormAsync(formCategory, formId, accept_Version, default);
    }

    public async Task<SwaggerResponse<Form>> GetFormAsync(
        string formCategory,
        string formId,
        string accept_Version,
        CancellationToken cancellationToken)
    {
        // Only the item type and version go into the scope. The form id is carried in the message
        // template, and formCategory is not logged. For example, an accept_Version of "1" appears
        // as formMetaVersion 1.
        using var _ = BeginServerScope(
            s => s.GetItemOperation(ItemType.Form)
                .AddProperty("formMetaVersion", accept_Version));

        _logger.LogStartOperation("Getting form {formId}", formId);
        try
        {
             var response = await _child.GetFormAsync(formCategory, formId, accept_Version, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got form {formId}", formId);
            return response;
        }
        catch(Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to get form {formId}", formId);
            throw;
        }
    }
}

public static partial class ILogScopeExtensions
{
    /// <summary>
    /// Builds the summary properties for a form submission: a fixed formMetaVersion of v2, plus
    /// three flags that show whether each list in the request has items.
    /// </summary>
    public static ILogScope AddSendFormProperties(this ILogScope scope, FormSendRequest request)
    {
        return scope
            .AddProperty("formMetaVersion", "v2")
            .AddProperty("hasRecentHistory", request.RecentHistory?.Any() ?? false)
            .AddProperty("hasCopiedFrom", request.CopiedFrom?.Any() ?? false)
            .AddProperty("hasIssuedVictimReceipts", request.IssuedVictimReceipts?.Any() ?? false);
    }
}

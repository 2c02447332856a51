/*
 * Sends forms to the records gateway and reads them back, one operation at a time per form. The
 * public methods place each call inside the per-form synchronisation keyed by form id. The private
 * Unsafe methods do the actual gateway work and must only run inside that synchronisation. Every
 * outcome, including errors, becomes a SendResult, so neither path throws to its caller: success
 * and version conflicts give Sent, a document-id conflict gives Conflicted, cancellation gives
 * Cancelled, and anything else is logged and gives Failed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;

public class FormDataTransferService : IFormDataTransferService
{
    private readonly ILogger<FormDataTransferService> _logger;
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly IFormCommsConcurrencyService _commsConcurrency;

    public FormDataTransferService(ILogger<FormDataTransferService> logger, IFactory<IRecordsClient> clientFactory, IFormCommsConcurrencyService commsConcurrency)
    {
        _logger = logger;
        _clientFactory = clientFactory;
        _commsConcurrency = commsConcurrency;
    }

    public Task<SendResult> SendAsync(FormSendRequestV3 request, CancellationToken cancellationToken)
    {
        // The lock key is the form id taken from the request, the same id the send call later uses
        // in its URL.
        return _commsConcurrency.RunSynchronisationAsync(
            request.GetFormId(), 
            token => SendUnsafeAsync(request, token), cancellationToken);
    }

    public Task<SendResult> RetrieveAsync(IFormInternal form, CancellationToken cancellationToken)
    {
        return _commsConcurrency.RunSynchronisationAsync(
            form.Id, 
            token => RetrieveUnsafeAsync(form, token), cancellationToken);
    }

    private async Task<SendResult> SendUnsafeAsync(FormSendRequestV3 request, CancellationToken cancellationToken)
    {
        try
        {
            // A new client is created for every send.
            var response = await _clientFactory.Create().SendFormV3Async(request.GetFormId(), request, cancellationToken);
            return new SendResult(SendResultStatus.Sent, response.Result);
        }
        catch (OperationCanceledException)
        {
            return SendResult.FromCancelled();
        }
        catch (ApiException<Conflict409ResponseBody> ex) when (ex.Result.Reason == Conflict409ResponseBodyReason.DocumentIdInUse)
        {
            _logger.LogInformation(ex, "Conflicted send on form {formId} due to another document", request.GetFormId());
            return new SendResult(SendResultStatus.Conflicted, ex.Result.Form!);
        }
        catch (ApiException<Conflict409ResponseBody> ex) when (ex.Result.Reason == Conflict409ResponseBodyReason.VersionMismatch)
        {
            _logger.LogInformation(ex, "Conflicted send on form {formId} due to version mismatch", request.GetFormId());
            return new SendResult(SendResultStatus.Sent, ex.Result.Form!);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to send form");
            return SendResult.FromFailed();
        }
    }

    private async Task<SendResult> RetrieveUnsafeAsync(IFormInternal form, CancellationToken token)
    {
        try
        {
            // The form is fetched by its CcRmsName and id with Workflow.Create.
            var response = await _clientFactory.Create().GetFormV3Async(form.FormInfo.CcRmsName, form.Id, Workflow.Create, "3.0.0", token);
            // A token cancelled while the request was in flight turns even a successful response
            // into Cancelled instead of Sent.
            token.ThrowIfCancellationRequested();
            return new SendResult(SendResultStatus.Sent, response.Result);
        }
        catch (OperationCanceledException ex)
        {
            _logger.LogInformation(ex, "Validation retrieval cancelled");
            return SendResult.FromCancelled();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve form validation");
            return SendResult.FromFailed();
        }
    }
}

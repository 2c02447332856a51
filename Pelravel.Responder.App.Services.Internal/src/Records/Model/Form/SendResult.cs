/*
 * Wraps the outcome of sending a form: a status plus, when there is one, the server's
 * FormResponse, with properties that read the V3 send response's workflow result and historic id.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form;

using Core.GatewayClients.Generated.Records;

public class SendResult
{
    /// <summary>
    /// Used by the Failed and Cancelled factories, so those results have a null Response, which
    /// makes HasFormResponse, FailedToSubmit and IsHistoricIdOnlyResponse false and HistoricId
    /// null.
    /// </summary>
    private SendResult(SendResultStatus status)
    {
        Status = status;
    }

    public SendResult(SendResultStatus status, FormResponse response)
    {
        Status = status;
        Response = response;
    }

    public SendResultStatus Status { get; }
    public FormResponse Response { get; }
    public FormSendResponseV3 SendResponse => Response as FormSendResponseV3;
    public FormV3 ResponseForm => Response?.Form;
    public bool HasFormResponse => ResponseForm != null;

    public bool FailedToSubmit
    {
        get
        {
            FormSendResponseV3 resp = Response as FormSendResponseV3;

            // True only for a FormSendResponseV3 whose workflow result is ErrorIndicated; any
            // other FormResponse gives false.
            return resp?.WorkflowResult != null &&
                   resp.WorkflowResult.Result == WorkflowSubmissionResultResult.ErrorIndicated;
        }
    }

    public bool FailedToSubmitDueToValidationErrors
    {
        get
        {
            FormSendResponseV3 resp = Response as FormSendResponseV3;

            return resp?.WorkflowResult != null &&
                   resp.WorkflowResult.Result == WorkflowSubmissionResultResult.ValidationErrorsIndicated;
        }
    }

    public string HistoricId => SendResponse?.HistoricId;

    public bool IsHistoricIdOnlyResponse
    {
        get
        {
            FormSendResponseV3 resp = SendResponse;

            // True when the reply carries a historic id but neither a form nor a workflow result.
            return resp != null && resp.HistoricId != null && resp.Form == null && resp.WorkflowResult == null;
        }
    }

    public static SendResult FromFailed()
    {
        return new SendResult(SendResultStatus.Failed);
    }

    public static SendResult FromCancelled()
    {
        return new SendResult(SendResultStatus.Cancelled);
    }
}

/*
 * Where a form's online validation stands: not required, awaiting a retrieval, retrieving, up to
 * date with the server's result, or failed.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;

public enum ValidationRetrievalStatus
{
    NotRequired,
    AwaitingRetrieval,
    Retrieving,
    UpToDate,
    Error,
}

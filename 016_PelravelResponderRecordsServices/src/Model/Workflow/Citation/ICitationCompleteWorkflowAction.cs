using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Records.Services.Model.Workflow.Citation;

public interface ICitationCompleteWorkflowAction : IWorkflowAction
{
    ISignatureField RecipientSignatureField {  get; }
    bool IsRecipientSignatureRequired { get; }
}

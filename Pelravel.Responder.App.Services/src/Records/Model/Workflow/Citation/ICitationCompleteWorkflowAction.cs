/*
 * A citation completion workflow action that exposes the recipient signature field and whether
 * that signature is required.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;

public interface ICitationCompleteWorkflowAction : IWorkflowAction
{
    ISignatureField RecipientSignatureField {  get; }
    bool IsRecipientSignatureRequired { get; }
}

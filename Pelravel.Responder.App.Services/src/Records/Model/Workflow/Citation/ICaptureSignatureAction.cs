/*
 * Defines a form action tied to one signature field that also states whether a signature is
 * required.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;

public interface ICaptureSignatureAction : IFormAction
{
    ISignatureField SignatureField { get; }
    bool IsSignatureRequired { get; }
}

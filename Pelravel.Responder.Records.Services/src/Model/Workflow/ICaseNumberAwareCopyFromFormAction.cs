/*
 * A copy-from-form action that reports whether the case number is empty.
 */
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface ICaseNumberAwareCopyFromFormAction : IFormAction
{
    public bool IsCaseNumberEmpty { get; }
}

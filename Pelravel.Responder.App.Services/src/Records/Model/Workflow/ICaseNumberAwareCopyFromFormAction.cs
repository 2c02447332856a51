/*
 * Defines a copy-from-form action that reports whether its case number is empty.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public interface ICaseNumberAwareCopyFromFormAction : IFormAction
{
    bool IsCaseNumberEmpty { get; }
}

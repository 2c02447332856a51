using System.Collections.Generic;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface IWorkflowState
{
    ClientFormState State { get; }
    bool IsReadOnly { get; } // note - read only from current *client form state* perspective, but send/share doesn't factor into this
    IReadOnlyCollection<IFormAction> FormActions { get; }
}

/*
 * Settings-free workflow spec; FormIncidentInfo type-tests for this class to spot read-only forms.
 */
using System.ComponentModel;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

public class ReadOnlyWorkflowSpec : BaseWorkflowSpec
{
    public ReadOnlyWorkflowSpec() : base(WorkflowType.ReadOnly) { }
}

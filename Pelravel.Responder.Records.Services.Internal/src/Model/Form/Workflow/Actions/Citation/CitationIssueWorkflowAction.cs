/*
 * Issues a citation. The action is allowed unless the form is blocked at the Complete stage, and
 * running it assigns a serial number and moves the form to the issued state with that number.
 * Initialize subscribes to issue changes, which are re-raised as this action's state change, and
 * Dispose removes that subscription.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.Services.Model.Workflow.Citation;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation;

public class CitationIssueWorkflowAction : BaseWorkflowAction, ICitationIssueWorkflowAction
{
    public CitationIssueWorkflowAction() : base(WorkflowActionType.Issue)
    {
    }

    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        this.Form.Issues.IssuesChanged += IssuesOnIssuesChanged;
    }

    /// <summary>
    /// Printing is possible only when the form has a print template.
    /// </summary>
    public bool CanPrint => this.Form.PrintTemplate != null;

    protected override bool CanExecute(IFormUpdateContext context)
    {
        return !this.Form.BlockedStages.HasFlag(CompletenessStage.Complete);
    }

    protected override void Execute(IFormUpdateContext context)
    {
        // The serial number is obtained first because the state update records it.
        IssuedSerialNumber serialNumber = this.Form.SetSerialNumberUnsafe(context);
        this.Form.InternalFormMetaData.UpdateFormStateToIssued(context, serialNumber);
    }

    private void IssuesOnIssuesChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    public override void Dispose()
    {
        base.Dispose();
        this.Form.Issues.IssuesChanged -= IssuesOnIssuesChanged;
    }
}

/*
 * Issues a citation: running it assigns the form's serial number, then moves the form metadata to
 * the issued state using the metadata that call returned. It can execute unless the form's blocked
 * stages include Issue. It subscribes to the form's effective-issue changes in Initialize and
 * unsubscribes in Dispose, re-raising its own state change so availability is re-evaluated.
 * CanPrint reports whether the form has print.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class CitationIssueWorkflowAction : BaseConditionalWorkflowAction, ICitationIssueWorkflowAction
  {
    public CitationIssueWorkflowAction()
      : base( WorkflowActionType.Issue )
    {
    }

    public override void Initialize( IFormInternal form, IFormUpdateContext context )
    {
      base.Initialize( form, context );

      // The handler is removed in Dispose. Without that, the form's event would keep this action
      // reachable and keep raising state changes on it.
      Form.Issues.EffectiveIssuesChanged += IssuesOnEffectiveIssuesChanged;
    }

    public bool CanPrint => Form.HasPrint;

    protected override bool CanExecute( IFormInternal form, IFormUpdateContext context )
    {
      // HasFlag tests bits, so Issue combined with other blocked stages still blocks; with no
      // blocked stages the result is true.
      return !form.BlockedStages.HasFlag( CompletenessStage
        .Issue );
    }

    protected override void Execute( IFormInternal form, IFormUpdateContext context )
    {
      // The serial number must be set first, because its returned metadata is what marks the form
      // as issued.
      var metaData = form.SetSerialNumberUnsafe( context );
      form.InternalFormMetaData.UpdateFormStateToIssued( context, metaData );
    }

    private void IssuesOnEffectiveIssuesChanged( object sender, EventArgs e )
    {
      RaiseStateChanged();
    }

    public override void Dispose()
    {
      base.Dispose();

      Form.Issues.EffectiveIssuesChanged -= IssuesOnEffectiveIssuesChanged;
    }
  }
}

/*
 * Completes a citation form. The action can run only when any bound recipient signature field is
 * populated and no issue-stage block is set. Running it marks the form Completed and then calls
 * FireAndForgetGenerateAttachments. Initialize subscribes to changes in the effective issues and
 * in the signature value, and each change re-raises this action's state change so callers re-check
 * CanExecute. Dispose removes those subscriptions.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation;

public class CitationCompleteWorkflowAction : BaseWorkflowAction, ICitationCompleteWorkflowAction
{
    public CitationCompleteWorkflowAction() : base(WorkflowActionType.Complete)
    {
    }

    private ISignatureField _recipientSignatureField;
    public ISignatureField RecipientSignatureField => _recipientSignatureField;

    /// <summary>
    /// True only when a signature field is bound and not yet populated. With no bound field the
    /// reference is null, the pattern fails, and no signature is required.
    /// </summary>
    public bool IsRecipientSignatureRequired => _recipientSignatureField is { IsPopulated: false };

    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        this.Form.Issues.EffectiveIssuesChanged += IssuesOnIssuesChanged;
        // The cast yields null when the bound field is missing or is not a signature field, and
        // the null check below then skips the subscription.
        _recipientSignatureField = this.Form.GetWorkflowField(WorkflowBindingItem.RecipientSignature) as ISignatureField;
        if (_recipientSignatureField != null)
        {
            _recipientSignatureField.ValueChanged += RecipientSignatureFieldOnValueChanged;
        }
    }

    public override bool CanExecute()
    {
        // Both conditions must hold. For example, a populated signature on a form blocked at the
        // Issue stage still returns false.
        return !IsRecipientSignatureRequired && !this.Form.BlockedStages.HasFlag(CompletenessStage.Issue);
    }

    protected override void Execute(IFormInternal form, IFormUpdateContext context)
    {
        // Forms with an attachment spec start with an Unknown sent status and all others with
        // Queued. That status goes to UpdateFormState together with the COMPLETE history action.
        var state = this.Form.HasAttachmentSpec() ?
            CurrentStateV3SentStatus.Unknown :
            CurrentStateV3SentStatus.Queued;

        Form.InternalFormMetaData.UpdateFormState(ClientFormState.Completed, RecentStatusChangeHistoryAction.COMPLETE, context, state);
        Form.FireAndForgetGenerateAttachments();
    }

    private void RecipientSignatureFieldOnValueChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    private void IssuesOnIssuesChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    public override void Dispose()
    {
        base.Dispose();
        // These removals mirror the subscriptions made in Initialize, and the null check matches
        // the one used there.
        this.Form.Issues.EffectiveIssuesChanged -= IssuesOnIssuesChanged;
        if (_recipientSignatureField != null)
        {
            _recipientSignatureField.ValueChanged -= RecipientSignatureFieldOnValueChanged;
        }
    }
}

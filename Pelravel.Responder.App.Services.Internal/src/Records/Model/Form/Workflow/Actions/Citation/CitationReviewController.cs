/*
 * Keeps the citation review actions in step with the form's citation signature field. Initialize
 * looks up the workflow field bound to the citation signature and subscribes to its value and mode
 * changes and to the form's effective-issue changes, then pushes an initial state. Each of those
 * events, and entering the workflow state, recomputes whether a signature is required. The result
 * is forwarded with the field to every review action. Dispose removes the same handlers.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class CitationReviewController : BaseAutoExecWorkflowAction
  {
    private readonly List<ICitationReviewActionInternal> _reviewActions;
    private ISignatureField _signatureField;

    /// <summary>
    /// ToList copies the array, so later changes to the passed array do not affect which actions
    /// are updated.
    /// </summary>
    public CitationReviewController( params ICitationReviewActionInternal[] reviewActions )
    {
      _reviewActions = reviewActions
        .ToList();
    }

    public override void Initialize( IFormInternal form, IFormUpdateContext context )
    {
      base.Initialize( form, context );

      // If the bound field is missing or is not a signature field, the as cast yields null; then
      // no field events are hooked and a signature is never required.
      _signatureField = Form
        .GetWorkflowField( WorkflowBindingItem.RecipientSignature ) as ISignatureField;

      if( _signatureField is IInternalField internalField )
      {
        internalField.InternalValueChanged += SignatureFieldOnValueChanged;
        internalField.InternalModeChanged += SignatureFieldOnModeChanged;
      }

      Form.InternalIssues.InternalEffectiveIssuesChanged +=
        InternalIssuesOnInternalEffectiveIssuesChanged;
      UpdateReviewState( context );
    }

    private void SignatureFieldOnModeChanged( IFormUpdateContext context )
    {
      UpdateReviewState( context );
    }

    private void InternalIssuesOnInternalEffectiveIssuesChanged( IFormUpdateContext context )
    {
      UpdateReviewState( context );
    }

    public override void OnStateEnter( IFormUpdateContext context )
    {
      UpdateReviewState( context );
    }

    private void SignatureFieldOnValueChanged( IFormUpdateContext context )
    {
      UpdateReviewState( context );
    }

    /// <summary>
    /// Runs on every triggering event and always pushes to all actions, even when the result has
    /// not changed.
    /// </summary>
    private void UpdateReviewState( IFormUpdateContext context )
    {
      // A signature is required only if the field exists and is retained and is empty or invalid.
      // For example, a retained field that is populated but invalid gives true; a non-retained
      // empty field gives false.
      bool isSignatureRequired = _signatureField is { IsRetained: true } &&
                                 ( !_signatureField.IsPopulated || !_signatureField.IsValid );

      _reviewActions.ForEach( x => x.UpdateReviewState( _signatureField, isSignatureRequired, context ) );
    }

    /// <summary>
    /// Unsubscribes the same handlers that Initialize attached; the field handlers are skipped if
    /// the field was never an internal field.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      Form.InternalIssues.InternalEffectiveIssuesChanged -=
        InternalIssuesOnInternalEffectiveIssuesChanged;
      if( _signatureField is IInternalField internalField )
      {
        internalField.InternalValueChanged -= SignatureFieldOnValueChanged;
        internalField.InternalModeChanged -= SignatureFieldOnModeChanged;
      }
    }
  }
}

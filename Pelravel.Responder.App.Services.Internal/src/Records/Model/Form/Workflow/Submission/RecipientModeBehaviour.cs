/*
 * Switches the recipients field between editable and read-only as the chosen workflow step
 * changes. It reads the step and code availability from the shared RecipientFilter and listens to
 * its SelectionChanged event. It also applies the mode once during Activate, so the starting mode
 * matches the current step.
 */
using JetBrains.Annotations;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;

public class RecipientModeBehaviour : IModeBehaviour
{
    private readonly RecipientFilter _filter;
    
    /// <summary>
    /// Set by Activate; until then UpdateMode does nothing.
    /// </summary>
    private IInternalField? _field;
    
    public RecipientModeBehaviour(RecipientFilter filter)
    {
        _filter = filter;
    }
    
    public void Activate(IInternalField node, IFormUpdateContext context)
    {
        _field = node;
        _filter.SelectionChanged += FilterOnSelectionChanged;
        UpdateMode(context);
    }

    public void Deactivate()
    {
        _filter.SelectionChanged -= FilterOnSelectionChanged;
    }
    
    private void FilterOnSelectionChanged(IFormUpdateContext context)
    {
        UpdateMode(context);
    }
    
    private void UpdateMode(IFormUpdateContext context)
    {
        if (_field == null)
        {
            return;
        }

        var selectedStep = _filter.SelectedStep;
        // Editable needs all three: a chosen step, a selectable assignment type on that step, and
        // at least one code for it. A selectable step with no codes, or any other assignment type,
        // gives read-only.
        if (selectedStep is not null &&
            selectedStep.AssignmentType == NextWorkflowStepAssignmentType.SelectableAssignmentType
            && _filter.HasCodes)
        {
            _field.SetIntrinsicMode(new FieldMode(FormMode.Optional), context);
        }
        else
        {
            _field.SetIntrinsicMode(new FieldMode(FormMode.ReadOnly), context);
        }
    }

    /// <summary>
    /// Dispose and Deactivate both only unsubscribe, so calling both, or one twice, is harmless
    /// because removing a handler that is not attached does nothing.
    /// </summary>
    public void Dispose()
    {
        _filter.SelectionChanged -= FilterOnSelectionChanged;
    }
}

/*
 * Sets a field's mode from the value chosen in the unit status form's status field. A
 * caller-supplied function maps the selected status code to a form mode. On activation the
 * behaviour finds the status field from the form root, subscribes to its changes and applies the
 * mode once; each later change applies it again. When the root is not a unit status form, or its
 * status field is not a choice field, nothing is subscribed and the field's mode is left as it
 * was.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

/// <summary>
/// A mode behaviour that can be used to set mode where the visibility and/or mandatoriness of the field is dependent
/// on the 'upcoming' status field (so may not entirely match the active status of the platform).
/// </summary>
/// <remarks>
/// This is dependent on a running activity form, not the configuration of a unit status form, so not suitable for the
/// unit status form itself).
/// 
/// Normally visibility/mandatoriness is reset to a default by the framework, but we explicitly enable the value here so
/// we can use it for this purpose (doing so is encouraged by the framework developers).
/// </remarks>
public class StatusDependentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly Func<Code, FormMode> _modeEvaluation;
    /// <summary>
    /// Null when no usable status field was found. The change handler is only subscribed when this
    /// is non-null, so the handler can read it without a check.
    /// </summary>
    private IInternalChoiceField? _statusField;

    public StatusDependentModeBehaviour(Func<Code, FormMode> modeEvaluation)
    {
        _modeEvaluation = modeEvaluation;
    }

    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        _statusField = GetStatusField(node.RootNode);
        if (_statusField is not null)
        {
            _statusField.InternalValueChanged += StatusFieldOnInternalValueChanged;
            EvaluateMode(_statusField.Value, context);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (_statusField is not null)
        {
            _statusField.InternalValueChanged -= StatusFieldOnInternalValueChanged;
        }
    }

    private void StatusFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        EvaluateMode(_statusField.Value, context);
    }

    // The status field name/type is hard-coded; the status field may not always be the same type (notably, a simple text
    // field) but the combination of name + type is unique so this should be safe:
    private IInternalChoiceField? GetStatusField(IRootNode rootNode)
    {
        // A root that is not a status form and a status field of another type both end up as null
        // through the as cast.
        return (rootNode is ICadUnitStatusForm form ? form.StatusField : null) as IInternalChoiceField;
    }

    private void EvaluateMode(Code selectedStatus, IFormUpdateContext context)
    {
        // The current value is passed without any check, and the supplied function alone decides
        // the mode. For example, it might map one status to Mandatory and every other status to
        // Hidden.
        var mode = _modeEvaluation(selectedStatus);

        Node.SetIntrinsicMode(new FieldMode(mode), context);
    }
}

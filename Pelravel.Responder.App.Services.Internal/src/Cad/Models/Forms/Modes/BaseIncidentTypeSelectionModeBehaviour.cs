/*
 * Re-evaluates a field's mode whenever the incident type changes, for subclasses to share. On
 * activation it stores the field and subscribes to value changes on the incident type field and,
 * when present, the simple incident type field. It then evaluates once, so the mode is correct
 * before any change arrives. Deactivation removes the same handlers. Subclasses supply Evaluate,
 * which reads the shared IRFBehaviour and sets the mode of the stored Field.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

public abstract class BaseIncidentTypeSelectionModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    protected BaseIncidentTypeSelectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
    {
        IRFBehaviour = irfBehaviour;
    }

    public IFormIRFBehaviourInternal IRFBehaviour { get; }

    /// <summary>
    /// Null until Activate runs. Evaluate depends on it, which holds because Evaluate is only
    /// reached from Activate or from a handler subscribed there.
    /// </summary>
    public IInternalField Field { get; private set; }

    public override void Activate(IInternalField field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        Field = field;

        IRFBehaviour.IncidentTypeField.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;

        if (IRFBehaviour.SimpleIncidentTypeField is not null)
        {
            IRFBehaviour.SimpleIncidentTypeField.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;
        }

        Evaluate(context);
    }

    public override void Deactivate()
    {
        IRFBehaviour.IncidentTypeField.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;

        if (IRFBehaviour.SimpleIncidentTypeField is not null)
        {
            IRFBehaviour.SimpleIncidentTypeField.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;
        }

        base.Deactivate();
    }

    protected abstract void Evaluate(IFormUpdateContext context);

    /// <summary>
    /// Both incident type fields share this handler, so a change in either one re-runs the same
    /// evaluation.
    /// </summary>
    protected virtual void IncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        Evaluate(context);
    }
}

/*
 * Sets the simple incident type choice field to Visible or Disabled once, on activation, depending
 * on whether the irfBehaviour reports that the choice should be shown.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

#pragma warning disable CS0618

/// <summary>
/// A mode behaviour for the simple incident type choice field that should only be visible when the user can select from
/// multiple choices.
/// </summary>
public class SimpleIncidentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly FormMode _formMode;
    public SimpleIncidentModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
    {
        // The flag is read once, at construction, and nothing here re-evaluates the mode after
        // activation.
        _formMode = irfBehaviour.ShowSimpleIncidentTypeChoice ? FormMode.Optional : FormMode.Hidden;
    }

    public override void Activate(IInternalField field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        field.SetIntrinsicMode(new FieldMode(_formMode), context);
    }
}

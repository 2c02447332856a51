/*
 * Sets the mode of a whole section from the simple incident type choice. Where that field exists,
 * the section is visible only when the incident initiate preset is AddToExisting, and disabled
 * otherwise. Where it does not exist, the section is always visible. The mode is computed on
 * activation and again whenever the simple incident type field changes.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

/// <summary>
/// A mode behaviour for the <b>entire section</b> of with the the 'incident type' (IRF configuration field) should only
/// be visible in certain circumstances (primarily when not adding to an existing incident).
/// </summary>
public class IncidentTypeModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly IFormIRFBehaviourInternal _irfBehaviour;

    public IncidentTypeModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
    {
        _irfBehaviour = irfBehaviour;
    }

    public IInternalField Field { get; private set; }

    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        Field = node;

        // Only the simple field is watched, because EvaluateMode reads nothing from the main
        // incident type field.
        if (_irfBehaviour.SimpleIncidentTypeField is not null)
        {
            _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged += SimpleIncidentTypeFieldOnInternalValueChanged;
        }

        Evaluate(context);
    }

    public override void Deactivate()
    {
        if (_irfBehaviour.SimpleIncidentTypeField is not null)
        {
            _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged -= SimpleIncidentTypeFieldOnInternalValueChanged;
        }

        base.Deactivate();
    }

    private void SimpleIncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        Evaluate(context);
    }

    private void Evaluate(IFormUpdateContext context)
    {
        Field.SetIntrinsicMode(new FieldMode(EvaluateMode()), context);
    }

    private FormMode EvaluateMode()
    {
        if (_irfBehaviour.SimpleIncidentTypeField is not null)
        {
            // If GetIncidentInitiate returns null, the preset is null as well. A null preset, or
            // any preset other than AddToExisting, yields Disabled. Only AddToExisting yields
            // Visible.
            var presetType = _irfBehaviour.GetIncidentInitiate()?.PresetType;

            // logic is opposite to usual as these are drop down choices (PresetType == null) INCLUDES the null option:
            return (presetType != Core.GatewayClients.Generated.Cad.IncidentInitiatePresetType.AddToExisting)
                ? FormMode.ReadOnly : FormMode.Optional;
        }

        return FormMode.Optional;
    }
}

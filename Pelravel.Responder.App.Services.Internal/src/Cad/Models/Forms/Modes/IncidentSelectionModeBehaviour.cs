/*
 * Disables the field while no incident type is chosen, and applies the configured mode (Mandatory
 * by default) once one is.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

/// <summary>
/// A mode behaviour that sets the selection as mendatory if the incident type is deteremined
/// (perhaps from a list selection).
/// </summary>
public class IncidentSelectionModeBehaviour : BaseIncidentTypeSelectionModeBehaviour
{
    private readonly FormMode _selectedMode;

    public IncidentSelectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour, FormMode selectedMode = FormMode.Required)
        : base(irfBehaviour)
    {
        _selectedMode = selectedMode;
    }

    protected override void Evaluate(IFormUpdateContext context)
    {
        // Only the value of the main incident type field is tested here, although a change to the
        // simple incident type field also triggers this evaluation.
        Field.SetIntrinsicMode(
            IRFBehaviour.IncidentTypeField.Value is null
                ? new FieldMode(FormMode.ReadOnly)
                : new FieldMode(_selectedMode),
            context);
    }
}

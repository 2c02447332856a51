/*
 * Shows or hides a vehicle section based on the IRF behaviour. When ShowVehicleSection is true,
 * the section gets the mode passed to the constructor, which is View by default; otherwise it is
 * Hidden.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;

public class VehicleSectionModeBehaviour : BaseIncidentTypeSelectionModeBehaviour
{
    /// <summary>
    /// Mode used while the section is shown. Hidden is applied only through the other branch.
    /// </summary>
    private readonly FormMode _selectedMode;

    public VehicleSectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour,
        FormMode selectedMode = FormMode.View) : base(irfBehaviour)
    {
        _selectedMode = selectedMode;
    }

    protected override void Evaluate(IFormUpdateContext context)
    {
        var mode = IRFBehaviour.ShowVehicleSection
            ? new FieldMode(_selectedMode)
            : new FieldMode(FormMode.Hidden);
        Field.SetIntrinsicMode(mode, context);
    }
}

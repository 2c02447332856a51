/*
 * Shows the field in the configured mode (Mandatory by default) when the irfBehaviour's
 * ShowVehicleSection flag is set, and hides it otherwise. The base class re-checks this on every
 * incident type change.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

/// <summary>
/// A mode behaviour that sets the selection as mendatory when a vehicle section should be shown for an incident.
/// </summary>
/// <remarks>This evaluates the '<see cref="IFormIRFBehaviourInternal.ShowVehicleSection" />' property of the IRF</remarks>
public class VehicleSectionModeBehaviour : BaseIncidentTypeSelectionModeBehaviour
{
    private readonly FormMode _selectedMode;

    public VehicleSectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour, FormMode selectedMode = FormMode.Required)
        : base(irfBehaviour)
    {
        _selectedMode = selectedMode;
    }

    protected override void Evaluate(IFormUpdateContext context)
    {
        // ShowVehicleSection is read at each evaluation rather than cached, so every incident type
        // change picks up its current value.
        Field.SetIntrinsicMode(
            IRFBehaviour.ShowVehicleSection
                ? new FieldMode(_selectedMode)
                : new FieldMode(FormMode.Hidden),
            context);
    }
}

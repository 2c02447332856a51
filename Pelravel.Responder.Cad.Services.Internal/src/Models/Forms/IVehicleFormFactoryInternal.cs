/*
 * Builds vehicle form content in two forms. One is a full involved-vehicle form tied to an
 * incident. The other is a reduced vehicle section, shaped by the IRF behaviour and a run search
 * mode.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface IVehicleFormFactoryInternal
{
    /// <summary>
    /// Vehicle form for incident creation or edit
    /// </summary>
    ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, InvolvedVehicle? vehicle = null);

    /// <summary>
    /// Vehicle class with minimal information for use on forms other than incident creation or edit
    /// </summary>
    ICompositeFieldConfig CreateSimpleVehicleSection(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode);
}

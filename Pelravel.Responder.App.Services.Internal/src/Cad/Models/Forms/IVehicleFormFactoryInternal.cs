/*
 * Creates involved-vehicle forms for an incident, with an optional vehicle that defaults to null.
 * It also builds a reduced vehicle section configuration from the incident-type behaviour and a
 * search mode.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface IVehicleFormFactoryInternal
{
    ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, InvolvedVehicle vehicle = null);

    ICompositeFieldConfig CreateSimpleVehicleSection(FormIRFBehaviour irfBehaviour, RunSearchMode searchMode);
}

/// <summary>
/// Passed to CreateSimpleVehicleSection to choose one of three search modes for that section.
/// </summary>
public enum RunSearchMode
{
    New,
    Edit,
    Hide
}

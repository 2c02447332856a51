/*
 * Creates a unit status form, optionally seeded from a status update that defaults to null.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface IUnitStatusFormFactoryInternal
{
    ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate updateInfo = null);
}

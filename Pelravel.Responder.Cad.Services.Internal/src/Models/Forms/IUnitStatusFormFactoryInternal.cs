/*
 * Creates a unit status form, optionally from an existing UnitStatusUpdate; the argument defaults
 * to null.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface IUnitStatusFormFactoryInternal
{
    ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate? updateInfo = null);
}

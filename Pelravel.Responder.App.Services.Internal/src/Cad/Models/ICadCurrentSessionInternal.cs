/*
 * Internal view of the current dispatch session that is also a root model. It declares
 * BookOffAsync with the new modifier, which hides any member with the same signature from its base
 * interfaces.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public interface ICadCurrentSessionInternal : ICadCurrentSession, IRootModel
{
    new Task<CadResult> BookOffAsync(string sessionId, bool keepUnitActive);
}

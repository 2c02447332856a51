/*
 * The update context of the CAD models: CadUpdateContext implements it, and every update of an
 * incident, unit or session model runs through one, which fires the models' events once the
 * update has finished.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public interface ICadUpdateContext : IUpdateContext<ICadUpdateContext>
{
}

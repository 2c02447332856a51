/*
 * The update context of the BOLO models: BoloUpdateContext implements it, and each update of a
 * bolo, its subjects and their attachments runs through one, which fires the models' events once
 * the update has finished.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public interface IBoloUpdateContext : IUpdateContext<IBoloUpdateContext>
{
}

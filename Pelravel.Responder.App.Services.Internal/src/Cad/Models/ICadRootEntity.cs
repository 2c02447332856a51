/*
 * A CAD entity that is the root of its own models: its parts share its Lock.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public interface ICadRootEntity : IRootModel
{
}

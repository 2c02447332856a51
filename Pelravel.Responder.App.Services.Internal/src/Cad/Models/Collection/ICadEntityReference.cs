/*
 * Covariant handle to one dispatch entity, which the holder gives up by calling RemoveReference.
 */
using Pelravel.Responder.App.Services.Cad.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

public interface ICadEntityReference<out T> where T : class, ICadEntity
{
    T Entity { get; }

    void RemoveReference();
}

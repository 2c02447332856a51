/*
 * A handle whose Entity may be null, plus a method to give the handle up.
 */
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public interface ICadEntityReference<out T> where T : class, ICadEntity
{
    T? Entity { get; }

    void RemoveReference();
}

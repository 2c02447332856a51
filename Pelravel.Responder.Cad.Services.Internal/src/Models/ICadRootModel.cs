/*
 * Gives a root model a shared object to lock on.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models;

public interface ICadRootModel
{
    object Lock { get; }
}

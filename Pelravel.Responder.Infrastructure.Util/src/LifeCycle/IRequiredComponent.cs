/*
 * Marks a component that the startup resolves eagerly, so that it exists (and has hooked its
 * events) before anything asks for it.
 */
namespace Pelravel.Responder.Infrastructure.Util.LifeCycle;

public interface IRequiredComponent
{
}

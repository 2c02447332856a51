/*
 * Exposes a wrapped model, covariant so wrappers of derived models convert to wrappers of base
 * models.
 */
namespace Pelravel.Responder.Infrastructure.Util.Collections;

public interface IModelWrapper<out TModel>
{
    TModel Model { get; }
}

/*
 * Contracts for objects that expose a wrapped model, which can optionally be refreshed from a new
 * model instance.
 */
namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public interface IModelWrapper<out TModel>
    {
        TModel Model { get; }
    }

    public interface IUpdateableModelWrapper<TModel> : IModelWrapper<TModel>
    {
        void UpdateFromModel(TModel model);
    }
}

/*
 * A model wrapper whose state can be refreshed from a supplied model instance.
 */
namespace Pelravel.Responder.Infrastructure.Util.Collections;

public interface IUpdateableModelWrapper<TModel> : IModelWrapper<TModel>
{
    void UpdateFromModel(TModel model);
}

/*
 * Two-argument initialization contract; both type parameters are contravariant, so broader
 * argument types are accepted.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModel<in TModel1, in TModel2>
{
    void Initialize(TModel1 model1, TModel2 model2);
}

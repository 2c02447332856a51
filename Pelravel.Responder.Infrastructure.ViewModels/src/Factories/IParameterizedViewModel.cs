/*
 * Single-argument initialization contract; contravariant TModel lets an
 * IParameterizedViewModel<object> stand in where IParameterizedViewModel<string> is required.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModel<in TModel>
{
    void Initialize(TModel model);
}

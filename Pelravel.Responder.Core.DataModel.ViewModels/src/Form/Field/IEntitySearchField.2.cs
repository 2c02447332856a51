/*
 * Composite field view model that exposes an entity search.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IEntitySearchField : IFieldCollectionViewModel, IBaseFieldViewModel, ICompositeNodeViewModel
    {
        EntitySearchViewModel EntitySearch { get; }
    }
}

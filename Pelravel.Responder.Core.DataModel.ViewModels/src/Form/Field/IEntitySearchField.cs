/*
 * Defines a field collection that also provides an entity search view model.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IEntitySearchField :IFieldCollectionViewModel
    {
        EntitySearchViewModel EntitySearch { get; }
    }
}

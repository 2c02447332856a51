/*
 * A field view model that holds child field view models: both a field of its form and a
 * composite node over its Fields.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public interface IFieldCollectionViewModel : IBaseFieldViewModel, ICompositeNodeViewModel
{
}

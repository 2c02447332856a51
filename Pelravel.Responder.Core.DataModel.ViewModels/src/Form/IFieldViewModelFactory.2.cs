/*
 * Builds field view models. CreateViewModel takes any field, a composite parent and the form
 * context, while list items get a typed factory method whose parent is a ListFieldViewModel.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IFieldViewModelFactory
    {
        IBaseFieldViewModel CreateViewModel(IField param, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext);

        ListFieldItemViewModel CreateListFieldItemViewModel(IListFieldItem field, ListFieldViewModel parentViewModel,
            IFormViewModelContext formViewModelContext);
    }
}

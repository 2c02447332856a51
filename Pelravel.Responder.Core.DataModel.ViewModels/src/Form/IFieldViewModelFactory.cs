/*
 * Defines how field view models are created from field models inside a parent node and a shared
 * form context, with a separate method for list items.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IFieldViewModelFactory
    {
        IBaseFieldViewModel CreateViewModel(IField param, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext);

        /// <summary>
        /// List items are created under their owning list field view model rather than a general
        /// composite node.
        /// </summary>
        ListFieldItemViewModel CreateListFieldItemViewModel(IListFieldItem field, ListFieldViewModel parentViewModel,
            IFormViewModelContext formViewModelContext);
    }
}

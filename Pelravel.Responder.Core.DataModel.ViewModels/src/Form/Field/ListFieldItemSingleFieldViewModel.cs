/*
 * List item view model for a single-field item; it adds nothing to ListFieldItemViewModel and only
 * forwards the item, logger, parent list and form context to it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class ListFieldItemSingleFieldViewModel : ListFieldItemViewModel
    {
        public ListFieldItemSingleFieldViewModel(IListFieldItem listFieldItem, ILogger<ListFieldItemSingleFieldViewModel> logger, ListFieldViewModel parent, IFormViewModelContext formViewModelContext)
            : base(listFieldItem, logger, parent, formViewModelContext)
        {
        }
    }
}

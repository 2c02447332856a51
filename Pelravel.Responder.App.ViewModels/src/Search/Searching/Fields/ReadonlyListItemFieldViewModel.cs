/*
 * Unlabelled section for one list entry, whose background comes from ReverseBackgroundLevel on its
 * parent.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class ReadonlyListItemFieldViewModel : ReadonlySectionViewModel
    {
        public ReadonlyListItemFieldViewModel(IUiContext uiContext, BaseReadonlyFieldViewModel? parent)
            : base(uiContext, parent, null, ReverseBackgroundLevel(parent))
        {
        }
    }
}

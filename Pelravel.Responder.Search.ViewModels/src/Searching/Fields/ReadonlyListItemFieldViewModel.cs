/*
 * An unlabeled section for one list entry, with its background level derived from its parent so
 * that nested entries alternate shading.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class ReadonlyListItemFieldViewModel : ReadonlySectionViewModel
{
    public ReadonlyListItemFieldViewModel(IUiContext uiContext, BaseReadonlyFieldViewModel parent)
        : base(uiContext, parent, null, ReverseBackgroundLevel(parent))
    {
    }
}

/*
 * Content-region page that hosts a search input view model. When navigated to, it passes its
 * search context down to the input, and when destroyed it destroys the input as well. It shows no
 * dialog and no detail bar.
 */
using System.Runtime.CompilerServices;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Attributes;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    [Region(CommonRegion.Content)]
    public class SearchQueryViewModel : BaseNavigationSearchContextAware, IEntityQueryViewModel
    {
        public SearchQueryViewModel(IUiContext uiContext, ISearchInputViewModel searchInput)
            : base(uiContext)
        {
            SearchInput = searchInput;
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // The base handling runs first, and then the Context is passed down so the input has a
            // search context before any submit.
            SearchInput.SetContext(Context);
        }

        public override DialogType DialogType => DialogType.None;

        public override bool HasDetailBar => false;

        public ISearchInputViewModel SearchInput { get; }

        public override void Destroy()
        {
            base.Destroy();
            // The input is destroyed after the base teardown; the null check skips this step when
            // no input is present.
            SearchInput?.Destroy();
        }
    }
}

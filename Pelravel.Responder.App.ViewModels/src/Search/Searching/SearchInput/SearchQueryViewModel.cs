/*
 * Wraps the shared search input model as a wizard step with no dialog and no detail bar. On
 * navigation it hands its own search context to that model, which then picks and fills a form.
 * Destroying the step also destroys the input model.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class SearchQueryViewModel(
        ILogger<SearchQueryViewModel> logger,
        IUiContext uiContext,
        ISearchInputViewModel searchInput)
        : BaseNavigationSearchContextAware(logger, uiContext), IEntityQueryViewModel, IWizardItemViewModel
    {
        public ISearchInputViewModel SearchInput { get; } = searchInput;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Runs after the base handling, so the input model receives the Info that the base
            // navigation handling has left.
            SearchInput.SetContext(Info);
        }

        public override DialogType DialogType => DialogType.FullHeight;

        public override bool HasDetailBar => false;

        public override void Destroy()
        {
            base.Destroy();
            SearchInput?.Destroy();
        }
    }
}

/*
 * Shows the home list of Bolos, kept in sync with the Bolo service and displayed through a
 * filtered view sorted by latest update first. Each navigation to the screen drops the previous
 * change subscription and opens a new one. Added Bolos become BoloViewModels keyed by Id, and
 * removed ones are taken out by Id and destroyed. Changes are moved onto the UI dispatcher's
 * scheduler before they touch the bound collection. Filtering asks each Bolo whether it matches
 * the search filter's current value, and the search filter calls back to refresh the view whenever
 * it changes.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Bolo.Filtering;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.App.ViewModels.Bolo.Navigation;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Bolo
{
    public class BoloHomeViewModel : BaseNavigationViewModel
    {
        private readonly IBoloService _boloService;
        private readonly KeyedObservableCollection<BoloViewModel> _bolos;          // Tied to UI bindings
        private readonly ICollectionView _boloCollectionView;
        private IDisposable? _boloChangeSubscription;

        public BoloHomeViewModel(
            ILogger<BoloHomeViewModel> logger,
            IUiContext uiContext,
            IBoloService boloService) : base(logger, uiContext)
        {
            // Created before the collection view exists; RefreshCollectionView uses a
            // null-conditional, so a callback that arrives before the view is set does nothing.
            SearchFilter = new BoloSearchFilter(RefreshCollectionView);

            this._boloService = boloService;
            // Keyed by Id, so a removal can find its view model from the service's Bolo alone.
            _bolos = new KeyedObservableCollection<BoloViewModel>(bolo => bolo.Id);

            _boloCollectionView = uiContext.CollectionViewManager.GetDefaultView(_bolos);
            // Descending on UpdatedDateTime puts a Bolo with a later update above one with an
            // earlier update; live sorting moves an item when that property changes, without a
            // refresh.
            _boloCollectionView.SortDescriptions.Add(new SortDescription(nameof(BoloViewModel.UpdatedDateTime), SortDirection.Descending));
            // Only changes to UpdatedDateTime trigger live re-filtering; changes to the search
            // filter instead go through RefreshCollectionView.
            _boloCollectionView.LiveFilteringProperties.Add(nameof(BoloViewModel.UpdatedDateTime));
            _boloCollectionView.IsLiveSorting = true;
            _boloCollectionView.IsLiveFiltering = true;
            _boloCollectionView.Filter += o => FilterBolo((BoloViewModel)o);
        }

        public IBoloSearchFilter SearchFilter { get; }

        public KeyedObservableCollection<BoloViewModel> Bolos => _bolos;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Runs on every navigation to this view; UpdateCache disposes the old subscription
            // first, so the add and remove handlers are never attached twice.
            UpdateCache();
        }

        private void UpdateCache()
        {
            DestroySubscription();
            // ObserveOn comes before the item callbacks, so adds and removes run on the UI
            // dispatcher's scheduler; Subscribe has no handler of its own and only keeps the
            // pipeline alive until it is disposed.
            _boloChangeSubscription = _boloService
                .ConnectToBoloChanges()
                .ObserveOn(_uiContext.DispatchService.Scheduler)
                .OnItemRemoved(OnBoloRemoved)
                .OnItemAdded(OnBoloAdded)
                .Subscribe();
        }

        private void OnBoloAdded(IBolo bolo)
        {
            var viewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloViewModel, IBolo, IBoloSearchFilter>(bolo, SearchFilter);
            Bolos?.Add(viewModel);
        }

        private void OnBoloRemoved(IBolo bolo)
        {
            // Removal is by Id; when a view model with that Id was present, it is destroyed here,
            // and when none was, nothing happens.
            var bolos = Bolos?.Remove(bolo.Id);
            if (bolos != null)
            {
                bolos.Destroy();
            }
        }

        private void RefreshCollectionView()
        {
            _boloCollectionView?.Refresh();
        }

        private bool FilterBolo(BoloViewModel bolo)
        {
            // Called for each item on every refresh and live re-filter, using the filter value at
            // that moment.
            return bolo.Bolo.MatchesFilter(SearchFilter.Filter);
        }

        private void DestroySubscription()
        {
            _boloChangeSubscription?.Dispose();
            _boloChangeSubscription = null;
        }

        public override void Destroy()
        {
            base.Destroy();
            // Disposing the subscription stops further adds and removes before the view and the
            // filter are destroyed.
            DestroySubscription();
            _boloCollectionView?.Destroy();
            SearchFilter?.Destroy();
        }
    }
}

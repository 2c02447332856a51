/*
 * Shows the premise hazards of one incident as child item view models and rebuilds the whole list
 * whenever the incident's hazard state changes. Initialize keeps the navigation context from the
 * details screen so that every hazard item created later can receive it. When an incident is
 * initialized, two collection views over the same ObservableItems are built with one shared sort
 * order, and the grouped one is also split by IsDirectHit. The state-change handler is then
 * attached and a first refresh runs at once. Destroying the incident or the view model tears both
 * views down, and the incident teardown also detaches the handler.
 */
using DynamicData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards
{
    public class CadHazardsViewModel :
        CadIncidentItemsBaseChild<CadHazardViewModel>,
        IParameterizedViewModel<ICadIncidentDetailsViewModel>
    {
        #region Fields

        /// <summary>
        /// Default view over ObservableItems, read by OnSelectDefault to pick the first item in
        /// sorted order.
        /// </summary>
        private ICollectionView _collectionView;
        /// <summary>
        /// Second view over the same items, sorted the same way and also grouped by direct hit,
        /// exposed as GroupedItems.
        /// </summary>
        private ICollectionView _groupedItems;
        /// <summary>
        /// Set in Initialize and handed to every hazard item and, through it, to attachment items.
        /// </summary>
        private INavigationContext _navigationContext;

        #endregion

        #region Constructors

        public CadHazardsViewModel(
            ILogger<CadHazardsViewModel> logger,
            IUiContext uiContext)
            : base(
                logger,
                uiContext,
                Properties.Resources.Cad_PremiseHazardsTitle)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays false while Permissions is null, so the tab is hidden until permissions arrive.
        /// </summary>
        public override bool IsVisible => Permissions?.CanShowFullDetails ?? false;

        public override string Icon => "IconHazard";

        public override bool HasCount => true;

        public override int Count => ObservableItems.Count;

        public ICollectionView GroupedItems => _groupedItems;

        public override string NoContentText => Properties.Resources.Cad_HazardsNone;

        #endregion

        #region Methods

        public void Initialize(
            ICadIncidentDetailsViewModel details)
        {
            // Must be stored before any refresh creates items, because CreateHazardViewModel
            // passes it to each one.
            _navigationContext = details.NavigationContext;

            base.Initialize(details.Permissions);
        }

        #endregion

        #region CadIncidentItemsBaseChild

        protected override void OnCadIncidentInitialized(
            ICadIncident cadIncident)
        {
            base.OnCadIncidentInitialized(cadIncident);

            // The flag is on before the first refresh, and RefreshHazards then sets its real value
            // through UpdateIsLoading.
            IsLoading = true;

            // The views must exist before the first refresh and selection, since GroupedItems and
            // OnSelectDefault read them.
            InitialiseCollections(ObservableItems);

            // Events reach RefreshHazards through DispatchOnUi, so ObservableItems is only changed
            // on the UI thread.
            cadIncident.Hazards.StateChanged += HazardsOnStateChanged;

            RefreshHazards(cadIncident);
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();

            DestroyCollections();

            // _incident may be null, so the handler is detached only when there is something to
            // detach from.
            if (_incident?.Hazards != null)
            {
                _incident.Hazards.StateChanged -= HazardsOnStateChanged;
            }
        }

        private void HazardsOnStateChanged(
            object sender,
            EventArgs e)
        {
            // The refresh ignores the sender and uses the stored _incident, the incident this
            // child currently tracks.
            DispatchRefreshHazards(_incident);
        }

        private void DispatchRefreshHazards(
            ICadIncident cadIncident)
        {
            DispatchOnUi(() => RefreshHazards(cadIncident));
        }

        private void RefreshHazards(
            ICadIncident cadIncident)
        {
            // When HasHazards is false the hazards count as still downloading: the list stays
            // empty and IsLoading stays true.
            var isHazardsDownloading = IsHazardsDownloading(cadIncident);

            // Any open hazard detail tab is closed first, because the item it shows is about to be
            // replaced by a new view model.
            _uiContext
                .Messenger
                .Publish(CloseTabDetailMessage.CloseTab<CadHazardViewModel>());

            // Every refresh discards all item view models and builds new ones rather than merging
            // changes.
            ObservableItems.Clear();

            // A null Hazards list while HasHazards is true leaves the list empty without the
            // loading flag, so the no-content state shows.
            if (!isHazardsDownloading && cadIncident.Hazards.Hazards != null)
            {
                ObservableItems.AddRange(
                    cadIncident.Hazards.Hazards.Select(CreateHazardViewModel));
            }

            UpdateIsLoading(cadIncident);
            UpdateState();

            // Count and ForcedDisplayType are computed from the items and State, so they are
            // raised by hand after the rebuild.
            RaisePropertyChanged(nameof(Count));
            RaisePropertyChanged(nameof(ForcedDisplayType));
        }

        private CadHazardViewModel CreateHazardViewModel(
            ICadPremiseHazard hazard)
        {
            return
                _uiContext
                    .ParameterizedViewModelFactory
                    .CreateViewModel<CadHazardViewModel, ICadPremiseHazard, INavigationContext>(
                        hazard,
                        _navigationContext);
        }

        private bool IsHazardsDownloading(
            ICadIncident cadIncident)
        {
            return !cadIncident.Hazards.HasHazards;
        }

        protected override void UpdateIsLoading(
            ICadIncident cadIncident)
        {
            IsLoading =
                IsHazardsDownloading(cadIncident);
        }

        private void InitialiseCollections(
            IList collection)
        {
            _collectionView =
                Context
                    .CollectionViewManager
                    .GetDefaultView(collection);

            _groupedItems =
                Context
                    .CollectionViewManager
                    .GetListView(collection);

            // Both views get the same descriptions, so the flat order matches the order inside
            // each group. Direct hits come first, because descending puts true before false. Then
            // come nearest distance, type display order, highest priority, type code and title.
            // Example: two direct hits at 0 with display orders 1 and 2 list in that order, and a
            // hazard 40 away follows them.
            foreach (var description in GetSortDescriptions())
            {
                _collectionView.SortDescriptions.Add(description);

                _groupedItems.SortDescriptions.Add(description);
            }

            // Grouping by a bool gives at most two groups, and the descending IsDirectHit sort
            // places the direct-hit group first.
            _groupedItems
                .GroupDescriptions
                .Add(
                    new PropertyGroupDescription(
                        nameof(CadHazardViewModel.IsDirectHit)));

            RaisePropertyChanged(nameof(GroupedItems));
        }

        private static IEnumerable<SortDescription> GetSortDescriptions()
        {
            yield return
                new SortDescription(
                    nameof(CadHazardViewModel.IsDirectHit),
                    SortDirection.Descending);

            yield return
                new SortDescription(
                    nameof(CadHazardViewModel.Distance),
                    SortDirection.Ascending);

            yield return
                new SortDescription(
                    nameof(CadHazardViewModel.DisplayOrder),
                    SortDirection.Ascending);

            yield return new SortDescription(
                nameof(CadHazardViewModel.Priority),
                SortDirection.Descending);

            yield return new SortDescription(
                nameof(CadHazardViewModel.Type),
                SortDirection.Ascending);

            yield return new SortDescription(
                nameof(CadHazardViewModel.Title),
                SortDirection.Ascending);
        }

        #endregion

        #region BaseViewModelChild

        /// <summary>
        /// Loading and empty states force the expanded display, and only a populated list leaves
        /// the choice to the base.
        /// </summary>
        public override DisplayType? ForcedDisplayType =>
            State == ChildState.Populated
                ? null
                : DisplayType.Master;

        #endregion

        #region ITabDetail

        public override void OnSelectDefault()
        {
            // Picks the top of the sorted default view, which is a direct hit if there is one. It
            // is null when the list is empty or the views are destroyed.
            SelectedItem = _collectionView?.OfType<CadHazardViewModel>().FirstOrDefault();
        }

        public override void SelectItemById(
            string id)
        {
            // The id is ignored, so every request falls back to the default selection.
            SelectDefault();
        }

        #endregion

        #region BaseIncidentPermissionsViewModel

        protected override void OnPermissionsStateChanged()
        {
            base.OnPermissionsStateChanged();

            // IsVisible is derived from Permissions, so it is raised again whenever the
            // permissions change.
            RaisePropertyChanged(nameof(IsVisible));
        }

        #endregion

        #region BaseLoggingViewModel

        /// <summary>
        /// Each view is destroyed and its reference is cleared. A second call finds nulls and does
        /// nothing.
        /// </summary>
        private void DestroyCollections()
        {
            _collectionView?.Destroy();
            _collectionView = null;

            _groupedItems?.Destroy();
            _groupedItems = null;
        }

        public override void Destroy()
        {
            base.Destroy();

            // The views are released here as well, so they go even when OnCadIncidentDestroyed has
            // not run.
            DestroyCollections();
        }

        #endregion
    }
}

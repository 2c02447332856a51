/*
 * Shows an incident's dispositions as a list sorted by entry time. When an incident is initialized
 * or changed, every disposition model is pushed into a collection keyed by Id, and a view model is
 * created for each one through the factory. The collection also listens for the incident's
 * dispositions changing and rebuilds from them on the UI thread. Count drives the header text and
 * the Empty or Populated state, and both destroy paths detach the listener.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentDispositionsViewModel : CadIncidentItemsBaseChild<CadIncidentDispositionViewModel>
    {
        private readonly ObservableModelWrapperCollection<ICadIncidentDisposition,
                                 CadIncidentDispositionViewModel>
                _involvements;

        private readonly ICollectionView _collectionView;


        public CadIncidentDispositionsViewModel(ILogger<CadIncidentDispositionsViewModel> logger, IUiContext context)
            : base(
                logger, context, Resources.Cad_IncidentDispositionsTitle)
        {
            // The wrapper matches models to view models by Id. CreateViewModel builds a view model
            // for a model it has not seen before.
            _involvements =
                new ObservableModelWrapperCollection<ICadIncidentDisposition, CadIncidentDispositionViewModel>(
                    x => x.Id, CreateViewModel);

            // Live sorting means that when a disposition's WhenCadDispositionEntered changes, it
            // moves to its new place in the ascending order.
            _collectionView = Context.CollectionViewManager.GetListView(_involvements);
            _collectionView.IsLiveSorting = true;
            _collectionView.SortDescriptions.Add(new SortDescription(
                                                         nameof(CadIncidentDispositionViewModel.WhenCadDispositionEntered),
                                                         SortDirection.Ascending));
        }
        public override string Icon => "IconRecordIncident";

        /// <summary>
        /// The list is served from the keyed wrapper collection rather than from the base class's
        /// own collection.
        /// </summary>
        public override ObservableCollection<CadIncidentDispositionViewModel> ObservableItems => _involvements;

        private CadIncidentDispositionViewModel CreateViewModel(ICadIncidentDisposition arg)
        {
            return Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionViewModel, ICadIncidentDisposition>(arg);
        }

        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            // The listener is attached here and nowhere else, so the later change path only
            // rebuilds the list and does not subscribe again.
            _involvements.UpdateAll(cadIncident.Dispositions.Values);
            cadIncident.Dispositions.CollectionChanged += DispositionsOnCollectionChanged;
            base.OnCadIncidentInitialized(cadIncident);
            // DispositionHeader is computed from Count, so it is raised after the list has been
            // rebuilt.
            RaisePropertyChanged(nameof(DispositionHeader));
        }

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            _involvements.UpdateAll(cadIncident.Dispositions.Values);
            base.OnCadIncidentChanged(cadIncident);
            RaisePropertyChanged(nameof(DispositionHeader));
        }

        private void DispositionsOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentDisposition> args)
        {
            // Each change, whatever its args, leads to a full UpdateAll from the incident's
            // current values, marshalled onto the UI thread.
            DispatchOnUi(() => OnCadIncidentChanged(source));
        }


        #region CadIncidentItemBase Members

        public override string NoContentText => Resources.Cad_IncidentDispositionsNoContentText;

        public override bool HasCount => true;

        public override int Count => ObservableItems.Count;

        /// <summary>
        /// The header resource is formatted with the current count. For example, three dispositions
        /// pass 3 as the format argument.
        /// </summary>
        public string DispositionHeader => string.Format(
        Resources.Cad_IncidentDispositionsHeader,
        Count);


        /// <summary>
        /// Does nothing, so selecting a disposition by id has no effect.
        /// </summary>
        public override void SelectItemById(string id)
        {
        }

        protected override void UpdateState()
        {
            // Count comes from a collection and cannot be negative, so every case maps to one of
            // these two states.
            if (Count == 0)
            {
                State = ChildState.Empty;
            }
            else if (Count > 0)
            {
                State = ChildState.Populated;
            }
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();

            if (_incident?.Dispositions != null)
            {
                // Unsubscribing avoids keeping this view model attached to the incident's
                // collection after teardown.
                _incident.Dispositions.CollectionChanged -= DispositionsOnCollectionChanged;
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            // The collection view from the constructor is released before the listener is removed.
            _collectionView.Destroy();

            if (_incident?.Dispositions != null)
            {
                _incident.Dispositions.CollectionChanged -= DispositionsOnCollectionChanged;
            }
        }
        #endregion


    }
}

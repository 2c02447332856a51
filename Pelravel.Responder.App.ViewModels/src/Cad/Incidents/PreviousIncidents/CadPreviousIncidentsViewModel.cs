/*
 * Keeps the location-history tab of an incident in step with that incident's previous incidents.
 * Each previous-incident model is wrapped in a CadPreviousIncidentViewModel and shown through a
 * live-sorted, live-grouped collection view. The list is refilled from the model when the incident
 * is initialized or changed. It is refilled again on the UI dispatcher whenever the model's
 * PreviousIncidents collection raises CollectionChanged. A command opens the expanded dialog for a
 * chosen entry, and the event subscription is removed both on incident teardown and in Destroy.
 */
using Microsoft.Extensions.Logging;
using Esri.ArcGISRuntime;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.System;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using System.Collections.ObjectModel;
using System.Linq;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents
{
    public class CadPreviousIncidentsViewModel : CadIncidentItemsBaseChild<CadPreviousIncidentViewModel>
    {
        /// <summary>
        /// Rebuilt wholesale through UpdateAll; it backs ObservableItems and Count and is the
        /// source of the default collection view.
        /// </summary>
        private readonly ObservableModelWrapperCollection<ICadIncidentPreviousIncident, CadPreviousIncidentViewModel>
            _prevIncidents;

        private         ActionCommandBase                                                                 _openPreviousIncidentCommand;
        private readonly Pelravel.Responder.Infrastructure.ViewModels.Collections.ICollectionView              _collectionView;

        public CadPreviousIncidentsViewModel(
            Microsoft.Extensions.Logging.ILogger<CadPreviousIncidentsViewModel> logger,
            IUiContext uiContext) :
            base(logger, uiContext, Resources.Cad_LocationHistory)
        {
            // The collection gets EntityId as its key selector and CreateViewModel as the factory
            // for each wrapped model.
            _prevIncidents = new ObservableModelWrapperCollection<ICadIncidentPreviousIncident,
                CadPreviousIncidentViewModel>(
                x => x.EntityId,
                CreateViewModel);

                        // Live sorting and grouping are switched on so that entries reorder when
                        // IsDirectHit or CreatedDateTime change on an existing wrapper, not only
                        // when items are added.
                        _collectionView = Context.CollectionViewManager.GetDefaultView(_prevIncidents);
            _collectionView.IsLiveSorting           = true;
            _collectionView.IsLiveGrouping          = true;
            // IsDirectHit sorts descending, so true comes before false, and a direct hit created
            // yesterday lists above another incident created today; within each group,
            // CreatedDateTime descending puts the newest first.
            _collectionView.SortDescriptions.Add(
                new Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription(nameof(CadPreviousIncidentViewModel.IsDirectHit), Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDirection.Descending));
            _collectionView.SortDescriptions.Add(
                new Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription(nameof(CadPreviousIncidentViewModel.CreatedDateTime), Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDirection.Descending));
            // Grouping on the same IsDirectHit key splits the list into direct hits and the rest,
            // matching the primary sort.
            _collectionView.GroupDescriptions.Add(
            new Pelravel.Responder.Infrastructure.ViewModels.Collections.PropertyGroupDescription(nameof(CadPreviousIncidentViewModel.IsDirectHit)));
        }

        /// <summary>
        /// Hidden while Permissions is null or lacks CanShowFullDetails; OnPermissionsStateChanged
        /// raises the change for it.
        /// </summary>
        public override bool                                        IsVisible => Permissions?.CanShowFullDetails ?? false;
        public override string                                      Icon      => "IconHistory";
        public override ObservableCollection<CadPreviousIncidentViewModel> ObservableItems => _prevIncidents;
        public override string NoContentText => Resources.Cad_NoLocationHistory;

        public override bool HasCount => true;
        public override int  Count    => _prevIncidents.Count;

        /// <summary>
        /// Created on first access and then reused; the scope lambda reads _incident when it is
        /// evaluated, not when the command is built.
        /// </summary>
        public System.Windows.Input.ICommand OpenPreviousIncidentCommand =>
            _openPreviousIncidentCommand ?? (_openPreviousIncidentCommand =
                CreateCommand(UserAction.OpenPreviousIncident, OpenPreviousIncident)
                    .WithAdditionalScopes(s => s.Incident(_incident)));

        /// <summary>
        /// A null parameter, or one that is not a CadPreviousIncidentViewModel, does nothing;
        /// otherwise the wrapped model is passed to the expanded dialog.
        /// </summary>
        private void OpenPreviousIncident(object obj)
        {
            if (obj is CadPreviousIncidentViewModel prevIncident)
            {
                Context.ShowPreviousIncidentExpandedDialog(prevIncident.Model);
                   
            }
        }

        /// <summary>
        /// The list is filled before the base handler and SelectDefaultIfNull run, so both see the
        /// current entries; the subscription keeps the list current afterwards.
        /// </summary>
        protected override void OnCadIncidentInitialized(ICadIncident model)
        {
            

            _prevIncidents.UpdateAll(model.PreviousIncidents.Values);
            model.PreviousIncidents.CollectionChanged += PreviousIncidentsOnCollectionChanged;
            
            base.OnCadIncidentInitialized(model);
            
            SelectDefaultIfNull();
        }

        /// <summary>
        /// Refills the list from the replacement incident's PreviousIncidents; the
        /// CollectionChanged subscription made at initialization is not changed here.
        /// </summary>
        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
           

            _prevIncidents.UpdateAll(cadIncident.PreviousIncidents.Values);

            base.OnCadIncidentChanged(cadIncident);
            
            SelectDefaultIfNull();
        }

        /// <summary>
        /// Ignores the change arguments and rebuilds from _incident.PreviousIncidents, with both
        /// the rebuild and UpdateState dispatched to the UI thread.
        /// </summary>
        private void PreviousIncidentsOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentPreviousIncident> args) => 
            DispatchOnUi(()=>
            {
                _prevIncidents.UpdateAll(_incident.PreviousIncidents.Values);
                
                UpdateState();
            });

        public override DisplayType? ForcedDisplayType => DisplayType.Full;

        /// <summary>
        /// Falls back to the first item when no Id matches; with an empty list, SelectedItem
        /// becomes null.
        /// </summary>
        public override void SelectItemById(string id)
        {
            SelectedItem = ObservableItems.FirstOrDefault(x => x.Id == id) ?? ObservableItems.FirstOrDefault();
        }

        private CadPreviousIncidentViewModel CreateViewModel(ICadIncidentPreviousIncident model) => 
            Context.ParameterizedViewModelFactory.CreateViewModel<CadPreviousIncidentViewModel, ICadIncidentPreviousIncident>(model);

        protected override void OnPermissionsStateChanged()
        {
            base.OnPermissionsStateChanged();
            RaisePropertyChanged(nameof(IsVisible));
        }
        
        /// <summary>
        /// Unsubscribes only while an incident with a PreviousIncidents collection is still
        /// referenced.
        /// </summary>
        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            if(_incident?.PreviousIncidents != null) 
                _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
        }
        
        public override void Destroy()
        {
            base.Destroy();
            if(_incident?.PreviousIncidents != null) 
                _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
            _collectionView.Destroy();
        }
    }
}

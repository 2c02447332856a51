/*
 * Keeps an observable, sorted list of view models that wrap an incident's previous incidents, and
 * opens a dialog for the one a user picks. When an incident is initialized, the list is filled
 * from its PreviousIncidents values and a handler is attached to that collection, so later changes
 * rebuild the list on the UI dispatcher. When the incident changes, the list is refilled from the
 * new model. The handler is detached both when the incident is destroyed and when this view model
 * is destroyed, using the base class's _incident.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents
{
    /// <summary>
    /// View model for the previous incidents.
    /// </summary>
    public class CadPreviousIncidentsViewModel : CadIncidentItemsBaseChild<CadPreviousIncidentViewModel>, IDestructible
    {
        /// <summary>
        /// The previous incidents.
        /// </summary>
        private readonly ObservableModelWrapperCollection<ICadIncidentPreviousIncident, CadPreviousIncidentViewModel> _involvements;

        /// <summary>
        /// The previous incidents collection view.
        /// </summary>
        private readonly ICollectionView _collectionView;
        
        /// <summary>
        /// Command that performs viewing the selected previous incident information.
        /// </summary>
        private ActionCommand _openPreviousIncidentCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="CadPreviousIncidentsViewModel" /> class.
        /// </summary>
        /// <param name="logger">Instance of an <see cref="ILogger{CadPreviousIncidentsViewModel}" />.</param>
        /// <param name="uiContext">The user interface context.</param>
        public CadPreviousIncidentsViewModel(ILogger<CadPreviousIncidentsViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext, Resources.Cad_LocationHistory)
        {
            // Entries are keyed by each model's IncidentKey, and new entries are built through
            // CreateViewModel, so every item comes from the parameterized factory.
            _involvements = new ObservableModelWrapperCollection<ICadIncidentPreviousIncident, CadPreviousIncidentViewModel>(x => x.IncidentKey, CreateViewModel);
            _collectionView = Context.CollectionViewManager.GetListView<CadPreviousIncidentViewModel>(_involvements);            
            _collectionView.IsLiveSorting = true;
            // Sorting by CreatedDateTime in descending order puts the newest previous incident
            // first. For example, an incident created at 10:00 is listed above one created at
            // 09:00.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadPreviousIncidentViewModel.CreatedDateTime), SortDirection.Descending));                    
        }       

        /// <inheritdoc />
        public override string Icon => "IconHistory";

        /// <inheritdoc />
        public override ObservableCollection<CadPreviousIncidentViewModel> ObservableItems => _involvements;

        /// <inheritdoc />
        public override string NoContentText => Resources.Cad_NoLocationHistory;

        /// <inheritdoc />
        public override bool HasCount => true;

        /// <inheritdoc />
        public override int Count => _involvements.Count;

        /// <summary>
        /// Command that performs viewing the selected previous incident information.
        /// </summary>
        public ActionCommand OpenPreviousIncidentCommand => _openPreviousIncidentCommand ?? (_openPreviousIncidentCommand = new ActionCommand(OpenPreviousIncident));

        private void OpenPreviousIncident(object obj)
        {
            // Any other parameter, including null, is ignored, so the command then does nothing.
            if (obj is CadPreviousIncidentViewModel p)
            {
                Context.ShowPreviousIncidentDialog(p);
            }
        }

        /// <inheritdoc />
        protected override void OnCadIncidentInitialized(ICadIncident model)
        {
            // The list is filled before the handler is attached and before the base call runs.
            _involvements.UpdateAll(model.PreviousIncidents.Values);
            model.PreviousIncidents.CollectionChanged += PreviousIncidentsOnCollectionChanged;
            base.OnCadIncidentInitialized(model);
            // This runs after the list has been filled, so any default selection can come from the
            // new items.
            SelectDefaultIfNull();
        }

        /// <inheritdoc />
        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            // This refills the list from the changed incident's PreviousIncidents values.
            _involvements.UpdateAll(cadIncident.PreviousIncidents.Values);
            base.OnCadIncidentChanged(cadIncident);
            SelectDefaultIfNull();
        }

        private void PreviousIncidentsOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentPreviousIncident> args)
        {
            // The rebuild and UpdateState are passed to DispatchOnUi, which wraps the changes to
            // the bound collection and the view state.
            DispatchOnUi(() =>
            {
                // The event arguments are not used. Instead, the whole list is rebuilt from the
                // current _incident, so a single call brings the list back in line with that
                // incident's previous incidents.
                _involvements.UpdateAll(_incident.PreviousIncidents.Values);
                UpdateState();
            });
        }

        /// <inheritdoc />
        public override void SelectItemById(string id)
        {
            // If no item has a matching Id, the first item is chosen instead. If the list is
            // empty, SelectedItem becomes null.
            SelectedItem = ObservableItems.FirstOrDefault(x => x.Id == id) ?? ObservableItems.FirstOrDefault();
        }

        private CadPreviousIncidentViewModel CreateViewModel(ICadIncidentPreviousIncident model)
        {            
            return Context.ParameterizedViewModelFactory.CreateViewModel<CadPreviousIncidentViewModel, ICadIncidentPreviousIncident>(model);
        }

        /// <inheritdoc />
        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            // The null checks allow this to run when no incident was ever set.
            if (_incident?.PreviousIncidents != null)
            {
                _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
            }
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            base.Destroy();
            // The collection view is destroyed after the base class has finished its own teardown.
            _collectionView.Destroy();
            if (_incident?.PreviousIncidents != null)
            {
                _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
            }            
        }
    }
}

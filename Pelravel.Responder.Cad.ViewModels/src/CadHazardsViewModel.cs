/*
 * Turns an incident's premise hazards into item view models and shows them through two sorted
 * views over the same list, one flat and one grouped by direct hit. Incident initialisation
 * creates the views and subscribes to the hazard set's StateChanged event. Each state change is
 * dispatched through the UI context and rebuilds the whole list, then updates loading state, child
 * state, Count and the forced display type. Tearing the incident down destroys the views and
 * unsubscribes. Each CadHazardViewModel copies its values from the model once, so updates arrive
 * only by rebuilding the list.
 */
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using IDestructible = Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.IDestructible;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadHazardsViewModel : CadIncidentItemsBaseChild<CadHazardViewModel>
    {
        private ICollectionView _collectionView;
        private ICollectionView _groupedItems;

        /// <summary>
        /// Applied in this order to both views, so each key only breaks ties in the ones before it.
        /// Direct hits come first, then nearer hazards. A hazard with no distance gets Distance 0,
        /// so it sorts ahead of one at 25 within the same group.
        /// </summary>
        private static IEnumerable<SortDescription> GetSortDescriptions()
        {
            yield return new SortDescription(nameof(CadHazardViewModel.IsDirectHit), SortDirection.Descending);
            yield return new SortDescription(nameof(CadHazardViewModel.Distance), SortDirection.Ascending);
            yield return new SortDescription(nameof(CadHazardViewModel.DisplayOrder), SortDirection.Ascending);
            yield return new SortDescription(nameof(CadHazardViewModel.Priority), SortDirection.Descending);
            yield return new SortDescription(nameof(CadHazardViewModel.Type), SortDirection.Ascending);
            yield return new SortDescription(nameof(CadHazardViewModel.Title), SortDirection.Ascending);
        }

        public CadHazardsViewModel(ILogger<CadHazardsViewModel> logger, IUiContext uiContext) :
            base(logger, uiContext, Resources.Cad_PremiseHazardsTitle)
        {
        }
        public override string Icon => "IconHazard";

        public override bool HasCount => true;

        public override int Count => ObservableItems.Count;

        public ICollectionView GroupedItems => _groupedItems;

        public override string NoContentText => Resources.Cad_HazardsNone;

        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            base.OnCadIncidentInitialized(cadIncident);
            // Set after the base call has already derived IsLoading from the hazard set, so the
            // section shows loading until RefreshHazards recomputes it below.
            IsLoading = true;
            // Views are built once per incident over ObservableItems and released in
            // OnCadIncidentDestroyed.
            InitialiseCollections(ObservableItems);
            // Later changes to the hazard set reload through HazardsOnStateChanged; the first load
            // happens directly below.
            cadIncident.Hazards.StateChanged += HazardsOnStateChanged;
            RefreshHazards(cadIncident);
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            DestroyCollections();

            // Runs before Initialize replaces _incident, so this still unsubscribes from the
            // outgoing incident's hazard set.
            if (_incident?.Hazards != null)
            {
                _incident.Hazards.StateChanged -= HazardsOnStateChanged;
            }
        }

        private void HazardsOnStateChanged(object sender, System.EventArgs e)
        {
            // Reads _incident when the event fires, not when the handler was attached.
            DispatchRefreshHazards(_incident);
        }

        private void DispatchRefreshHazards(ICadIncident cadIncident)
        {
            DispatchOnUi(() => RefreshHazards(cadIncident));
        }

        private void RefreshHazards(ICadIncident cadIncident)
        {
            // While HasHazards is false or the hazard list is null, the list stays empty.
            // Otherwise it is replaced wholesale with fresh view models, so no item survives
            // across refreshes.
            if (IsHazardsDownloading(cadIncident) || cadIncident.Hazards.Hazards == null)
            {
                ObservableItems.Clear();
            }
            else
            {
                ObservableItems.Clear();
                ObservableItems.AddRange(cadIncident.Hazards.Hazards.Select(x => new CadHazardViewModel(x)));
            }

            // Order matters: UpdateState reads IsLoading and Count, so loading is recomputed
            // first. For example, three hazards with HasHazards true give IsLoading false and then
            // the Populated state.
            UpdateIsLoading(cadIncident);
            UpdateState();
            RaisePropertyChanged(nameof(Count));
            RaisePropertyChanged(nameof(ForcedDisplayType));
        }
        private bool IsHazardsDownloading(ICadIncident cadIncident)
        {
            // Loading is defined only as HasHazards being false; nothing else in this class marks
            // it finished.
            return !cadIncident.Hazards.HasHazards;
        }

        protected override void UpdateIsLoading(ICadIncident cadIncident)
        {
            IsLoading = IsHazardsDownloading(cadIncident);
        }

        private void InitialiseCollections(System.Collections.IList collection)
        {
            // Both views are obtained over the same ObservableItems list.
            _collectionView = Context.CollectionViewManager.GetDefaultView(collection);
            _groupedItems = Context.CollectionViewManager.GetListView(collection);

            foreach (var desc in GetSortDescriptions())
            {
                _collectionView.SortDescriptions.Add(desc);
                _groupedItems.SortDescriptions.Add(desc);
            }

            // Only GroupedItems is grouped, splitting direct hits from the rest; the flat view
            // keeps the same sort order without groups.
            _groupedItems.GroupDescriptions.Add(new PropertyGroupDescription(nameof(CadHazardViewModel.IsDirectHit)));

            // Raised because a new grouped view is created for each incident.
            RaisePropertyChanged(nameof(GroupedItems));
        }

        /// <summary>
        /// Loading and Empty both force the expanded layout; only a populated list leaves the
        /// layout unforced.
        /// </summary>
        public override DisplayType? ForcedDisplayType => State == ChildState.Populated ? null : DisplayType.Expanded;

        public override void OnSelectDefault()
        {
            // Picks the top item in the sort order above, or null when the view is gone or empty.
            SelectedItem = _collectionView?.OfType<CadHazardViewModel>().FirstOrDefault();
        }

        public override void SelectItemById(string id)
        {
            // The id is ignored; any request selects the default item.
            SelectDefault();
        }

        /// <summary>
        /// The fields are set to null after destruction. When Destroy runs after incident teardown,
        /// the second call therefore skips both views through the null-conditional.
        /// </summary>
        private void DestroyCollections()
        {
            ((IDestructible)_collectionView)?.Destroy();
            _collectionView = null;
            ((IDestructible)_groupedItems)?.Destroy();
            _groupedItems = null;
        }

        public override void Destroy()
        {
            base.Destroy();
            DestroyCollections();
        }
    }

    /// <summary>
    /// Read-only snapshot of one ICadPremiseHazard; every value is copied or derived in the
    /// constructor.
    /// </summary>
    public class CadHazardViewModel : Infrastructure.ViewModels.MvvmSupport.ViewModelBase
    {
        public CadHazardViewModel(ICadPremiseHazard model)
        {
            Model = model;
            Priority = model.Priority;
            Type = model.Type?.Code;
            DisplayOrder = model.Type?.DisplayOrder ?? 0;
            Proximity = model.Proximity;
            // The distance is truncated, not rounded: 12.7 becomes "12" followed by the Meters
            // member value. With no distance the text is empty, while Distance falls back to 0 for
            // sorting.
            DistanceDisplayString = model.Distance.HasValue ? 
                $"{(int)model.Distance.Value} {CadUnitOfMeasure.Meters.GetEnumMemberValue()}" : string.Empty;
            Distance = model.Distance ?? 0;

            Title = model.RecordTitle;
            Comment = model.Comments;
            Address = model.Address != null ? model.Address.ToString() : string.Empty;
            // Needs Proximity assigned above, because IsDirectHit reads it. Direct hits never show
            // the address, even when one exists.
            ShowAddress = !string.IsNullOrWhiteSpace(Address) && !IsDirectHit;

            // CreateFields reads Type and DistanceDisplayString, so this call stays after both are
            // set.
            Fields = new Infrastructure.ViewModels.Fields.DisplayFieldCollection(CreateFields(model), false);
        }

        /// <summary>
        /// Falls back to the generic hazard text when Type is null or empty.
        /// </summary>
        public string DetailTitle => !string.IsNullOrEmpty(Type) ? Type : Resources.Cad_Hazard;
        public ICadPremiseHazard Model { get; }
        public CadPremiseHazardPriority Priority { get; }
        public string Type { get; }
        public int DisplayOrder { get; }
        public CadPremiseHazardProximity Proximity { get; }
        public bool IsDirectHit => Proximity == CadPremiseHazardProximity.DirectHit;
        public string DistanceDisplayString { get; }
        public double Distance { get; }
        public string Title { get; }
        public string Comment { get; }
        public string Address { get; }
        public bool ShowAddress { get; }
        public Infrastructure.ViewModels.Fields.DisplayFieldCollection Fields { get; }

        private IEnumerable<Infrastructure.ViewModels.Fields.DisplayFieldViewModel> CreateFields(ICadPremiseHazard model)
        {
            // Blank parts are dropped before joining. An owner name "A" with a blank address
            // yields "A", and two blanks yield an empty value.
            var ownerInfo = new List<string>{model.OwnerName, model.OwnerAddress};

            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardType, Type);
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldPriority, model.Priority.ToString());
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldOwnerInfo, string.Join(", ", ownerInfo.Where(x => !string.IsNullOrWhiteSpace(x))));
            foreach (var field in CreateContactFields(model))
            {
                yield return field;
            }
            // Unlike the neighbouring fields, this one passes null rather than an empty string
            // when there is no address.
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldAddress, model.Address?.ToString());
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldDescription, model.Address?.Description ?? "");
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Distance, DistanceDisplayString);

            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldRecordTitle, model.RecordTitle ?? "");
            yield return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(Resources.Cad_HazardFieldComment, model.Comments ?? "");
        }
        private IEnumerable<Infrastructure.ViewModels.Fields.DisplayFieldViewModel> CreateContactFields(ICadPremiseHazard model)
        {
            // A null contact list adds no fields; contacts are numbered from 1 in list order.
            if (model.Contacts != null)
            {
                int number = 1;
                foreach (var contact in model.Contacts)
                {
                    yield return CreateContactField(contact, number);
                    number++;
                }
            }
        }

        private Infrastructure.ViewModels.Fields.DisplayFieldViewModel CreateContactField(ICadContact contact, int number)
        {
            var value = contact.ContactName;
            // The contact's number is formatted into the resource text to label its field.
            return new Infrastructure.ViewModels.Fields.DisplayFieldViewModel(string.Format(Resources.Cad_HazardFieldContact, number), value);
        }
    }
}

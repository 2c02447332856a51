/*
 * Shows the dispositions recorded on the current incident as a list sorted newest first. The list
 * is rebuilt from the incident's Dispositions every time that collection changes. Each model is
 * wrapped by a disposition view model created through the parameterized factory and matched by its
 * Id. The latest entry, count, header and overflow count are recomputed on each rebuild, and the
 * visible state is refreshed through the base class. The handler for the incident's change event
 * is attached when the incident is initialized and detached on teardown.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;

public class CadIncidentDispositionsViewModel : CadIncidentItemsBaseChild<CadIncidentDispositionViewModel>
{
	private readonly ObservableModelWrapperCollection<ICadIncidentDisposition, CadIncidentDispositionViewModel> _dispositions;
	private readonly ICollectionView _collectionView;
	private CadIncidentDispositionViewModel? _latestDisposition;

	public CadIncidentDispositionsViewModel(ILogger<CadIncidentDispositionsViewModel> logger, IUiContext context) : base(logger, context, Resources.Cad_IncidentDispositionsTitle)
	{
		_dispositions = new ObservableModelWrapperCollection<ICadIncidentDisposition, CadIncidentDispositionViewModel>(x => x.Id, CreateViewModel);

		_collectionView = Context.CollectionViewManager.GetDefaultView(_dispositions);
		// Live sorting keeps the view newest first even when the WhenCadDispositionEntered value
		// of an existing item changes. The sort is bound to the property by name, so renaming that
		// property requires updating this line.
		_collectionView.IsLiveSorting = true;
		_collectionView.SortDescriptions.Add(new SortDescription(nameof(CadIncidentDispositionViewModel.WhenCadDispositionEntered), SortDirection.Descending));
	}

	public override bool IsVisible => Count > 0;
	public override string Icon => "IconRecordIncident";

	public override ObservableCollection<CadIncidentDispositionViewModel> ObservableItems => _dispositions;

	/// <summary>
	/// Counts the entries beyond the latest one. For example, 3 dispositions give 2, and 0
	/// dispositions give 0 rather than -1.
	/// </summary>
	public int OverflowCount => Math.Max(0, Count - 1);

	public CadIncidentDispositionViewModel? LatestDisposition
	{
		get => _latestDisposition;
		private set => SetProperty(ref _latestDisposition, value);
	}

	public override string NoContentText => Resources.Cad_IncidentDispositionsNoContentText;
	public override bool HasCount => true;
	public override int Count => ObservableItems.Count;

	public string DispositionHeader => string.Format(Resources.Cad_IncidentDispositionsHeader, Count);

	public override DisplayType? ForcedDisplayType => DisplayType.Master;

	private CadIncidentDispositionViewModel CreateViewModel(ICadIncidentDisposition arg)
	{
		return Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionViewModel, ICadIncidentDisposition>(arg);
	}

	protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
	{
		// Every change to the incident's dispositions triggers a full resync. The handler is
		// detached in OnCadIncidentDestroyed and in Destroy.
		cadIncident.Dispositions.CollectionChanged += DispositionsOnCollectionChanged;
		base.OnCadIncidentInitialized(cadIncident);
	}

	protected override void OnCadIncidentChanged(ICadIncident cadIncident)
	{
		//--------------------------------------------
		// Update the collection

		_dispositions.UpdateAll(cadIncident.Dispositions.Values);
		// The latest entry is taken from the unsorted source collection, not from the sorted view.
		// It is null when the list is empty, and entries with no entry time order after all timed
		// ones.
		LatestDisposition = _dispositions.OrderByDescending(x => x.WhenCadDispositionEntered).FirstOrDefault();

		//--------------------------------------------
		// Call base. This will fire off cad Screen state updates which, in turn, will raise property changed event for 'Count' which will prompt UI updates

		base.OnCadIncidentChanged(cadIncident);
		// DispositionHeader and OverflowCount are derived from Count and have no notifications of
		// their own, so they are raised here after the base call.
		RaisePropertyChanged(nameof(DispositionHeader));
		RaisePropertyChanged(nameof(OverflowCount));
	}

	private void DispositionsOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentDisposition> args)
	{
		// The change arguments are ignored. The whole list is resynced from the source on the UI
		// thread.
		DispatchOnUi(() => OnCadIncidentChanged(source));
	}

	public override void SelectItemById(string id)
	{
	}

	protected override void UpdateState()
	{
		// Count cannot be negative, so these two branches cover every case.
		if (Count == 0)
			State = ChildState.Empty;
		else if (Count > 0)
			State = ChildState.Populated;

		RaisePropertyChanged(nameof(IsVisible));
		RaisePropertyChanges(); 
	}

	protected override void UpdateIsLoading(ICadIncident cadIncident)
	{
		// This view model always reports that it is not loading, whatever the incident's state.
		IsLoading = false;
	}

	protected override void OnCadIncidentDestroyed()
	{
		base.OnCadIncidentDestroyed();
		if (_incident?.Dispositions != null)
			_incident.Dispositions.CollectionChanged -= DispositionsOnCollectionChanged;
	}

	public override void Destroy()
	{
		base.Destroy();

		// Releases the collection view that the constructor obtained from the manager.
		_collectionView.Destroy();

		if (_incident?.Dispositions != null)
			_incident.Dispositions.CollectionChanged -= DispositionsOnCollectionChanged;
	}
}

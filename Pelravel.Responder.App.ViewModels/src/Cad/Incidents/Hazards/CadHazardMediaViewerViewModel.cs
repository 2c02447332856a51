/*
 * Pages through and plays the media of one premise hazard's attachments. Navigation supplies a
 * hazard and an evidence id, and the items are rebuilt only when the hazard differs from the
 * current one. The requested item, or else the first, is then selected and starts playing if it
 * has a duration. Changing the selection moves the info panel's open state to the new item, closes
 * it on the old one, pauses a previous video and tells the new item it is shown. Items are
 * destroyed whenever they are replaced and on Destroy.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;

public class CadHazardMediaViewerViewModel : BaseNavigationViewModel
{
	private ICadPremiseHazard _hazard;
	private BaseEvidenceItemViewModel _selectedItem;
	private bool _isInfoOpen;

	public CadHazardMediaViewerViewModel(
		ILogger<CadHazardMediaViewerViewModel> logger,
		IUiContext uiContext)
		: base(logger, uiContext)
	{
		// Items are keyed by evidence id, which lets TrySelectItem find an item by id.
		Items = new(x => x.Id);
	}

	public KeyedObservableCollection<BaseEvidenceItemViewModel> Items { get; }

	public BaseEvidenceItemViewModel SelectedItem
	{
		get => _selectedItem;
		set
		{
			var previousItem = _selectedItem;
			if (SetProperty(ref _selectedItem, value))
			{
				OnSelectedItemChanged(previousItem);
			}
		}
	}

	/// <summary>
	/// A 1-based position for display: the third item gives 3, and no selection gives 0.
	/// </summary>
	public int SelectedItemNumber => SelectedItem == null ? 0 : Items.IndexOf(SelectedItem) + 1;

	public bool IsInfoOpen
	{
		get => _isInfoOpen;
		set
		{
			if (SetProperty(ref _isInfoOpen, value))
			{
				// Opening or closing the info panel applies only to the selected item. Other items
				// are kept closed by OnSelectedItemChanged.
				SelectedItem?.EvidenceItemInfo?.IsOpen = value;
			}
		}
	}

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);

		var hazard = p.Get<ICadPremiseHazard>("PremiseHazard");
		var evidenceId = p.Get<string>("EvidenceId");

		// Navigating again to the same hazard keeps the current items and selection, and the
		// evidence id is then ignored.
		if (!Equals(hazard, _hazard))
		{
			DestroyHazard();

			_hazard = hazard;
			InitializeHazard();

			TrySelectItem(evidenceId);
			PlaySelectedMedia();
		}
	}

	private void InitializeHazard()
	{
		if (_hazard != null)
		{
			RefreshItems();
		}
	}

	private void DestroyHazard()
	{
		if (_hazard != null)
		{
			DestroyItems();
		}
	}

	private void RefreshItems()
	{
		// The id is saved before the items are destroyed, so the same item can be reselected if it
		// is still present.
		var selectedId = SelectedItem?.Id;

		DestroyItems();

		var mediaItems = _hazard.Attachments.Select(x => _uiContext.CreateEvidenceItemViewModel(x.EvidenceItem, CreateEvidenceItemInfo(x)));

		Items.AddRange(mediaItems);

		TrySelectItem(selectedId);
	}

	public IEvidenceItemInfo CreateEvidenceItemInfo(ICadPremiseHazardAttachment attachment)
	{
		return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadHazardAttachmentInfoViewModel, ICadPremiseHazardAttachment>(attachment);
	}

	private void TrySelectItem(string selectedId)
	{
		// An unknown or null id selects the first item, or null when the hazard has no
		// attachments.
		if (selectedId != null && Items.TryGetValue(selectedId, out var newSelectedItem))
		{
			SelectedItem = newSelectedItem;
		}
		else
		{
			SelectedItem = Items.FirstOrDefault();
		}
	}

	private void PlaySelectedMedia()
	{
		if (SelectedItem is IDurationEvidenceItemViewModel evidenceItemViewModel)
		{
			evidenceItemViewModel.Play();
		}
	}

	private void OnSelectedItemChanged(BaseEvidenceItemViewModel previousItem)
	{
		if (SelectedItem != null)
		{
			SelectedItem.EvidenceItemInfo?.IsOpen = IsInfoOpen;
		}

		if (previousItem != null)
		{
			previousItem.EvidenceItemInfo?.IsOpen = false;
		}

		// Only a previous item that is a video is paused.
		if (previousItem is EvidenceItemVideoViewModel previousVideo)
		{
			previousVideo.Pause();
		}

		SelectedItem?.OnShown();

		// The position changes with every selection, so it is raised here.
		RaisePropertyChanged(nameof(SelectedItemNumber));
	}

	private void DestroyItems()
	{
		// Each item is destroyed before the collection is cleared, so no replaced item is left
		// undisposed.
		Items.ForEach(x => x.Destroy());
		Items.Clear();
	}

	public override void Destroy()
	{
		DestroyHazard();
	}
}

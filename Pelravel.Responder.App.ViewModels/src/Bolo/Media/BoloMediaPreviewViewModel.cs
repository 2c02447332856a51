/*
 * Shows the image attachments of one BOLO as a gallery with a current selection and its 1-based
 * position. Navigation hands in the alert and an evidence id. When the alert differs from the one
 * shown, the old alert's handler and photo view models are torn down before the new list is built.
 * The alert's ContentsChanged event triggers a full rebuild on the UI dispatcher, and each rebuild
 * keeps the selected photo by id if it still exists.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Bolo.Media;

public class BoloMediaPreviewViewModel : BaseNavigationViewModel
{
    private IBolo? _bolo;
    private BoloPhotoViewModel? _selectedItem;

    public BoloMediaPreviewViewModel(ILogger<BoloMediaPreviewViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
        Items = new KeyedObservableCollection<BoloPhotoViewModel>(x => x.Id);
    }

    public KeyedObservableCollection<BoloPhotoViewModel> Items { get; }

    public BoloPhotoViewModel? SelectedItem
    {
        get => _selectedItem;
        set
        {
            // SelectedItemNumber is derived, so it is announced only when the selection really
            // changes.
            if (SetProperty(ref _selectedItem, value))
            {
                RaisePropertyChanged(nameof(SelectedItemNumber));
            }
        }
    }

    /// <summary>
    /// With three photos and the second selected, IndexOf returns 1 and this gives 2; with no
    /// selection it is 0.
    /// </summary>
    public int SelectedItemNumber => SelectedItem != null ? Items.IndexOf(SelectedItem) + 1 : 0;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        var bolo = p.Get<IBolo>("Bolo");
        var evidenceId = p.Get<string>("EvidenceId");

        // Only rebuild the alert state if the alert changes
        if (!Equals(bolo, _bolo))
        {
            // Remove all preexisting state
            DestroyBolo();

            // Set values
            _bolo = bolo;

            // Initialize values
            InitializeBolo();

            // Try to select the evidence item
            TrySelectItem(evidenceId);
        }
        else if (evidenceId is not null)
        {
            // Same alert, but a photo was requested
            TrySelectItem(evidenceId);
        }
    }

    private void InitializeBolo()
    {
        // Init properties
        if (_bolo is not null)
        {
            _bolo.ContentsChanged += BoloOnContentsChanged;

            RefreshItems();
        }
    }

    private void DestroyBolo()
    {
        if (_bolo is not null)
        {
            _bolo.ContentsChanged -= BoloOnContentsChanged;

            // Clear items
            DestroyItems();
        }
    }

    private void BoloOnContentsChanged(object? sender, EventArgs e)
    {
        // The rebuild goes through the UI dispatcher instead of running on the raising thread,
        // because it changes Items, which the view is bound to.
        _uiContext.DispatchService.InvokeAsync(RefreshItems);
    }

    private void RefreshItems()
    {
        // The id is read before DestroyItems empties the list, so the same photo can be selected
        // again after the rebuild.
        var selectedId = SelectedItem?.Id;

        // Clear old entries
        DestroyItems();

        // Add new entries
        var items = _bolo!.Subjects.Values.SelectMany(x => x.Attachments.Values)
            .Where(x => x.EvidenceItem is { EvidenceType: Core.Media.Evidence.EvidenceType.Photo })
            .Select(x => _uiContext.CreateBoloEvidenceItemViewModel(_bolo, x));

        // The list holds only attachments whose evidence item is an image, gathered across all
        // subjects; attachments with no evidence item are skipped.
        Items.AddRange(items);

        // Select item
        TrySelectItem(selectedId);
    }

    private void TrySelectItem(string? selectedId)
    {
        // A null id, an unknown id or the id of a photo that has been removed falls back to the
        // first item. On an empty list the selection becomes null and the number becomes 0.
        if (selectedId is not null && Items.TryGetValue(selectedId, out var note))
        {
            // Select evidence item if we can
            SelectedItem = note;
        }
        else
        {
            // Otherwise select the first item
            SelectedItem = Items.FirstOrDefault();
        }
    }

    private void DestroyItems()
    {
        // Every photo view model gets its Destroy call before it drops out of the list.
        Items.ForEach(x => x.Destroy());

        Items.Clear();
    }

    public override void Destroy()
    {
        // Unhooks ContentsChanged and destroys the photos; the _bolo reference itself stays set.
        DestroyBolo();
    }
}

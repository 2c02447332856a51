/*
 * Pages through a note's media items one at a time, for navigation opened from a NoteViewModel.
 * OnNavigatedTo reads the owning note view model and the item id, builds an EvidenceItemCollection
 * and selects that item. Next and previous wrap around the view, and keyboard shortcuts drive
 * them. Deleting goes through a dialog whose callback removes the item from the note and the
 * collection, refreshes the owning view model and moves the selection to a neighbour, or leaves
 * the page when nothing is left. Server updates rebuild the collection but keep the current item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class PreviewViewModel : BaseNavigationViewModel, ITrackIsEnabled, IDisplayDismissibleAuthBanner
{
    private readonly IFeatureShortcutService _featureShortcutService;
    private INote _note;
    private NoteViewModel _noteVm;
    private EvidenceItemCollection _mediaItems;
    private bool _isEnabled;
    private ActionCommandBase _deleteCommand;
    private LoggingActionCommand _nextCommand;
    private LoggingActionCommand _prevCommand;

    public PreviewViewModel(ILogger<PreviewViewModel> logger, IUiContext uiContext,
        IFeatureShortcutService featureShortcutService)
        : base(logger, uiContext)
    {
        // Commands start enabled. The modifier+left and modifier+right shortcuts drive the
        // previous and next commands for the life of this view model, and Destroy unregisters
        // both.
        _isEnabled = true;
        _featureShortcutService = featureShortcutService;
        _featureShortcutService.RegisterShortcutAction(Shortcut.PreviousItem, _ => { PrevCommand.TryExecute(); });
        _featureShortcutService.RegisterShortcutAction(Shortcut.NextItem, _ => { NextCommand.TryExecute(); });
    }

    public EvidenceItemCollection MediaItems
    {
        get => _mediaItems;
        private set => SetProperty(ref _mediaItems, value);
    }

    private BaseEvidenceItemViewModel _selectedMediaItem;

    public BaseEvidenceItemViewModel SelectedMediaItem
    {
        get => _selectedMediaItem;
        set
        {
            var prevMediaItem = _selectedMediaItem;
            if (SetProperty(ref _selectedMediaItem, value))
            {
                OnSelectedItemChanged(prevMediaItem);
            }
        }
    }

    /// <summary>
    /// One-based position for display. The first item in the view gives 1, and no selection gives
    /// 0. An item missing from the view also gives 0, because IndexOf returns -1.
    /// </summary>
    public int SelectedItemNumber => SelectedMediaItem is null ? 0 : MediaItems.View.IndexOf(SelectedMediaItem) + 1;

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (SetProperty(ref _isEnabled, value))
            {
                RaiseCommandChanges();
            }
        }
    }

    public ICommand NextCommand => _nextCommand ??=
        CreateCommand(UserAction.NextLogEntry, NextItem, CanMoveItem, true);

    public ICommand PrevCommand => _prevCommand ??=
        CreateCommand(UserAction.PreviousLogEntry, PrevItem, CanMoveItem, true);

    public ICommand DeleteCommand => _deleteCommand ??=
        CreateCommand(UserAction.DeletePreviewItem, Delete, CanDelete, true);

    private bool _isInfoOpen;

    public bool IsInfoOpen
    {
        get => _isInfoOpen;
        set
        {
            if (SetProperty(ref _isInfoOpen, value))
            {
                // The shared info-panel state is pushed to the selected item.
                // OnSelectedItemChanged carries it across when the selection moves.
                SelectedMediaItem?.EvidenceItemInfo?.IsOpen = value;
            }
        }
    }

    public bool ShowDismissibleBanner => true;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The owning NoteViewModel is kept so that a deletion can refresh its items. Its Note
        // supplies the media.
        _noteVm = p.Get<NoteViewModel>("Note");
        _note = _noteVm.Note;
        _note.UpdatedFromServer += NoteOnUpdatedFromServer;

        var itemId = p.Get<string>("NoteItemId");
        InitializeItems(_note, itemId, true);
    }

    private void NoteOnUpdatedFromServer(object? sender, EventArgs e)
    {
        _ = _uiContext.DispatchService.InvokeAsync(() =>
        {
            // Keeps the current item by id across a server update. playMedia is false, so the
            // rebuild does not start playback again.
            InitializeItems(_note, SelectedMediaItem?.Id, false);
        });
    }

    /// <summary>
    /// The old collection is destroyed before a new one is built from the note. If selectedId is
    /// not among the media, the first media item is selected.
    /// </summary>
    private void InitializeItems(INote note, string selectedId, bool playMedia)
    {
        MediaItems?.Destroy();
        MediaItems =
            _uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemCollection, INote>(note);
        SelectedMediaItem = MediaItems.Media.TryGetValue(selectedId, out var media)
            ? media
            : MediaItems.Media.FirstOrDefault();
        if (playMedia)
        {
            // Need to not have the additional logic that the play method conatins for when it's 
            // started by a user's direct action - hence the void call.
            if (SelectedMediaItem is IDurationEvidenceItemViewModel durationItem)
            {
                durationItem.Play();
            }
        }
        RaiseCommandChanges();
    }

    private void OnSelectedItemChanged(BaseEvidenceItemViewModel previousItem)
    {
        // The new item's info panel takes the shared IsInfoOpen state and the previous item's
        // panel is closed, so only the selected item shows info. A video left behind is paused,
        // and the new item is told it is shown.
        if (SelectedMediaItem?.EvidenceItemInfo is { } info)
        {
            info.IsOpen = IsInfoOpen;
        }

        if (previousItem?.EvidenceItemInfo is { } prevInfo)
        {
            prevInfo.IsOpen = false;
        }   

        if (previousItem is EvidenceItemVideoViewModel model)
        {
            model.Pause();
        }

        SelectedMediaItem?.OnShown();
        RaisePropertyChanged(nameof(SelectedItemNumber));
        RaiseCommandChanges();
    }

    /// <summary>
    /// Moving needs at least two items in the view; with only one there is nowhere to go.
    /// </summary>
    private bool CanMoveItem() => IsEnabled && (MediaItems.View?.Count ?? 0) > 1;

    private void PrevItem() => MoveItem(-1);

    private void NextItem() => MoveItem(1);

    private void MoveItem(int amount)
    {
        if (MediaItems.View.Count > 0)
        {
            // Wraps around the view. With 4 items, moving next from index 3 gives (3+1)%4 = 0.
            // Moving back from index 0 gives (0-1)%4 = -1, which the check below turns into 3.
            // With no selection the move starts from index 0.
            var index = ((SelectedMediaItem is not null ? MediaItems.View.IndexOf(SelectedMediaItem) : 0) + amount) %
                        MediaItems.View.Count;

            //The modulo calculation does not handle negative numbers appropriately
            if (index < 0)
            {
                index = MediaItems.View.Count - 1;
            }

            SelectedMediaItem = (MediaItems.View.GetItemAt(index) as BaseEvidenceItemViewModel) ??
                                MediaItems.Media.FirstOrDefault();
        }
    }

    private bool CanDelete() => IsEnabled && SelectedMediaItem is not null;

    /// <summary>
    /// The dialog receives the selected item, the number of note items that reference it, the note,
    /// and the item overload of Delete as its callback.
    /// </summary>
    private void Delete() => _uiContext.ShowDeleteEvidenceDialog(SelectedMediaItem,
        MediaItems.GetItemReferenceCount(SelectedMediaItem), _note, Delete);

    /// <summary>
    /// Does nothing if the item is no longer in Media. The index is read before removal so that the
    /// item now at that position can be selected. Note items referencing the attachment are removed
    /// first, then the media entry, and then the owning NoteViewModel rebuilds its items.
    /// </summary>
    private void Delete(BaseEvidenceItemViewModel item)
    {
        if (MediaItems.Media.Contains(item.Id))
        {
            var index = MediaItems.View.IndexOf(item);
            _note.RemoveMediaItemsWithAttachmentId(item.Id);
            MediaItems.Media.Remove(item.Id);
            _noteVm.Refresh();
            MoveFromDeletedItem(index);
        }
    }

    /// <summary>
    /// With 4 items, deleting index 3 leaves a count of 3, so Min(3, 2) selects the new last item.
    /// Deleting index 1 selects what moved into index 1. When the view is empty, Min gives -1 and
    /// the page navigates back.
    /// </summary>
    private void MoveFromDeletedItem(int deletedIndex)
    {
        deletedIndex = Math.Min(deletedIndex, MediaItems.View.Count - 1);

        if (deletedIndex >= 0)
        {
            SelectedMediaItem = (MediaItems.View.GetItemAt(deletedIndex) as BaseEvidenceItemViewModel) ??
                                MediaItems.Media.FirstOrDefault();
        }
        else
        {
            GoBack();
        }
    }

    /// <summary>
    /// Re-evaluates DeleteCommand, whose availability depends on IsEnabled and on whether an item
    /// is selected, and the next and previous commands, which depend on IsEnabled and the item count.
    /// </summary>
    private void RaiseCommandChanges()
    {
        _deleteCommand?.RaiseCanExecuteChanged();
        _nextCommand?.RaiseCanExecuteChanged();
        _prevCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Releases the media collection, the note's server-update handler and both shortcuts
    /// registered in the constructor.
    /// </summary>
    public override void Destroy()
    {
        _mediaItems?.Destroy();
        _note.UpdatedFromServer -= NoteOnUpdatedFromServer;
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.PreviousItem);
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.NextItem);
    }
}

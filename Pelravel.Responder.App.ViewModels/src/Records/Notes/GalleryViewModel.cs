/*
 * Shows a note's media items one at a time, with wrap-around previous/next navigation and deletion
 * of the current item. On navigation it reads a NoteViewModel and a starting item from the
 * parameters and builds item view models through the factory. It rebuilds them whenever the note
 * raises UpdatedFromServer. Selection changes pause a video that was selected before, refresh the
 * displayed number and re-query the commands. A confirmed delete removes the model item, joins
 * text items that become adjacent, and then selects a neighbour or navigates back when nothing is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Factories;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class GalleryViewModel : ViewModelNavigationBase, ITrackIsEnabled, IDisplayDismissibleAuthBanner
{
    private readonly INoteItemViewModelFactory _itemFactory;
    private readonly IUiContext _uiContext;
    private readonly IFeatureShortcutService _featureShortcutService;
    private INote _note;
    private NoteViewModel _noteVm;
    private ObservableCollection<IMediaNoteItemViewModel> _mediaItems;
    private IMediaNoteItemViewModel _selectedMediaItem;
    private bool _isEnabled;
    private bool _isVideoMuted;
    private ActionCommand _nextCommand;
    private ActionCommand _prevCommand;
    private ActionCommand _deleteCommand;

    public GalleryViewModel(INoteItemViewModelFactory itemFactory, IUiContext uiContext, IFeatureShortcutService featureShortcutService)
    {
        _isEnabled = true;
        _itemFactory = itemFactory;
        _uiContext = uiContext;
        _featureShortcutService = featureShortcutService;

        // These lambdas read the command fields when the shortcut fires, not now; the fields are
        // created lazily by the command properties, which RaiseCommandChanges reads during
        // InitializeItems.
        _featureShortcutService.RegisterShortcutAction(Shortcut.PreviousItem, _ => _prevCommand.TryExecute(null));
        _featureShortcutService.RegisterShortcutAction(Shortcut.NextItem, _ => _nextCommand.TryExecute(null));
    }

    public ObservableCollection<IMediaNoteItemViewModel> MediaItems
    {
        get => _mediaItems;
        private set => SetProperty(ref _mediaItems, value);
    }

    public IMediaNoteItemViewModel SelectedMediaItem
    {
        get => _selectedMediaItem;
        set
        {
            var previousItem = _selectedMediaItem;
            // OnSelectedItemChanged runs only when SetProperty reports a change, so it receives
            // the item that was replaced.
            if (SetProperty(ref _selectedMediaItem, value))
            {
                OnSelectedItemChanged(previousItem);
            }
        }
    }

    /// <summary>
    /// The number is 1-based for display: the third item gives 3. With no selection it gives 0.
    /// </summary>
    public int SelectedItemNumber => SelectedMediaItem != null ? MediaItems.IndexOf(SelectedMediaItem) + 1 : 0;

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

    /// <summary>
    /// Moving needs more than one item; with a single item both directions are disabled.
    /// </summary>
    public ActionCommand NextCommand => _nextCommand ?? (_nextCommand = new ActionCommand(NextItem, CanMoveItem));
    public ActionCommand PrevCommand => _prevCommand ?? (_prevCommand = new ActionCommand(PrevItem, CanMoveItem));
    public ActionCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new ActionCommand(Delete, CanDelete));

    public bool IsVideoMuted
    {
        get => _isVideoMuted;
        set => SetProperty(ref _isVideoMuted, value);
    }

    public bool ShowDismissibleBanner => true;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // The "Note" parameter is the NoteViewModel, which is later refreshed after deletes; the
        // "NoteItem" parameter is the model item to open at.
        _noteVm = p.Get<NoteViewModel>("Note");
        _note = _noteVm.Note;
        _note.UpdatedFromServer += NoteOnUpdatedFromServer;
        var selectedItem = p.Get<IMediaNoteItem>("NoteItem");

        InitializeItems(_note, selectedItem);
    }

    /// <summary>
    /// The rebuild is queued through the UI context's dispatch service. It passes the current
    /// selection's model item so the same item stays selected if it still exists.
    /// </summary>
    private void NoteOnUpdatedFromServer(object sender, EventArgs e) => _uiContext.DispatchService.InvokeAsync(() => InitializeItems(_note, SelectedMediaItem?.Item));

    private void InitializeItems(INote note, INoteItem selectedItem)
    {
        var oldItems = MediaItems;
        // Only IMediaNoteItem models are taken, and any factory result that is not an
        // IMediaNoteItemViewModel is dropped, so text items never appear here.
        var items = note.Items.Values.OfType<IMediaNoteItem>().Select(_itemFactory.Create).OfType<IMediaNoteItemViewModel>();
        MediaItems = new ObservableCollection<IMediaNoteItemViewModel>(items);
        // Matching is on the model item, falling back to the first item; an empty list leaves the
        // selection null.
        SelectedMediaItem = MediaItems.FirstOrDefault(x => Equals(x.Item, selectedItem)) ?? MediaItems.FirstOrDefault();
        // Old view models are destroyed only after the new selection is set, so
        // OnSelectedItemChanged can still pause the replaced video before it is torn down.
        oldItems?.ForEach(x => x.Destroy());
        if (SelectedMediaItem is IDurationNoteItemViewModel durationItem)
            durationItem.Play();
        RaiseCommandChanges();
    }

    private void OnSelectedItemChanged(IMediaNoteItemViewModel previousItem)
    {
        if (previousItem is NoteVideoItemViewModel previousVideoItem)
            previousVideoItem.Pause();
        RaisePropertyChanged(nameof(SelectedItemNumber));
        RaiseCommandChanges();
    }

    private bool CanMoveItem()
    {
        if (!IsEnabled) return false;
        return MediaItems?.Count > 1;
    }

    private void PrevItem() => MoveItem(-1);
    private void NextItem() => MoveItem(1);

    private void MoveItem(int amount)
    {
        if (MediaItems.Any())
        {
            // C# remainder keeps the sign. With 3 items, moving forward from index 2 gives 3 % 3 =
            // 0, and moving back from index 0 gives -1, which the next check turns into the last
            // index, 2. Without a selection, counting starts from 0.
            var index = ((SelectedMediaItem != null ? MediaItems.IndexOf(SelectedMediaItem) : 0) + amount) % MediaItems.Count;
            if (index < 0)
                index = MediaItems.Count - 1;
            SelectedMediaItem = MediaItems[index];
        }
    }

    private bool CanDelete()
    {
        return IsEnabled && SelectedMediaItem != null;
    }

    private void Delete()
    {
        var mediaType = SelectedMediaItem.EvidenceItem.ToMediaType();
        var title = string.Format(Resources.Notes_RemoveMediaTitle, mediaType);
        var messageContent = NoteItemExtensions.ToDeleteContentSingular(mediaType, _note.NoteType);
        var buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn),
            MessageDialogButton.DefaultButton(Resources.Notes_RemoveBtn, () => Delete(SelectedMediaItem))
        };
        _uiContext.DialogService.ShowMessage(title, messageContent, buttons, MessageDialogIcon.Warning);
    }

    private void Delete(IMediaNoteItemViewModel item)
    {
        if (MediaItems.Contains(item))
        {
            var viewModelIndex = MediaItems.IndexOf(item);
            // modelIndex is taken before removal and counts all note items, text included. After
            // Remove, whatever followed the deleted item sits at that index, which is what
            // MergeText compares.
            var modelIndex = _note.Items.Values.IndexOf(item.Item);
            MediaItems.RemoveAt(viewModelIndex);
            item.Item.Remove();

            MergeText(modelIndex);
            _noteVm.Refresh();

            // Selection moves away before Destroy, so the deleted item is treated as the previous
            // item and paused if it is a video.
            MoveFromDeletedItem(viewModelIndex);
            item.Destroy();
        }
    }

    /// <summary>
    /// If the items before and at the removed position are both text items,
    /// append the following text to the preceding one and remove the following item.
    /// </summary>
    private void MergeText(int removedIndex)
    {
        // The list is re-read from the note because the deleted item has already been removed from
        // it.
        var items = _note.Items.Values.ToList();
        var previousIndex = removedIndex - 1;
        if (previousIndex >= 0 && removedIndex < items.Count)
        {
            var previousItem = items[previousIndex];
            var removedItem = items[removedIndex];
            if (previousItem is ITextNoteItem preceding && removedItem is ITextNoteItem removed)
            {
                preceding.Text += "\n" + removed.Text;
                removed.Remove();
            }
        }
    }

    private void MoveFromDeletedItem(int deletedIndex)
    {
        // This selects the item that moved into the deleted slot, or the new last item. With 3
        // items, deleting index 2 leaves 2 items and gives Math.Min(2, 1) = 1. An empty list gives
        // -1 and navigates back.
        deletedIndex = Math.Min(deletedIndex, MediaItems.Count - 1);
        if (deletedIndex >= 0)
            SelectedMediaItem = MediaItems[deletedIndex];
        else
            GoBack();
    }

    /// <summary>
    /// Reading the properties here also creates the commands lazily, which the shortcut lambdas
    /// depend on.
    /// </summary>
    private void RaiseCommandChanges()
    {
        DeleteCommand.RaiseCanExecuteChanged();
        PrevCommand.RaiseCanExecuteChanged();
        NextCommand.RaiseCanExecuteChanged();
    }

    public override void Destroy()
    {
        MediaItems.ForEach(x => x.Destroy());
        // Unsubscribing stops server updates from rebuilding items after the gallery is closed.
        _note.UpdatedFromServer -= NoteOnUpdatedFromServer;
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.PreviousItem);
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.NextItem);
    }
}

/*
 * Shows a note's items in the workspace in one of four layouts picked from its text and media
 * counts. Initialize stores the note, subscribes to its editing-complete and item-update events,
 * and refreshes once; those events later queue refreshes through the dispatch service. Each
 * refresh sets the counts, picks the display type, destroys the item view models built before and
 * creates only the ones the layout needs. Destroy unsubscribes and releases the current item view
 * models, so it needs Initialize to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Notes.Factories;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Workspace;

public class NoteWorkspaceItemCollection :
    LoggingBaseViewModel,
    IParameterizedViewModel<INote>,
    IDestructible
{
    /// <summary>
    /// Limit on the media items shown in the media-only layout.
    /// </summary>
    public const int TopMediaCount = 3;

    private readonly IUiContext _uiContext;
    private readonly INoteItemViewModelFactory _itemViewModelFactory;

    private INote _note;
    private NoteWorkspaceDisplayType _displayType;
    private NoteTextItemViewModel _firstText;
    private IMediaNoteItemViewModel _firstMedia;
    private IReadOnlyList<IMediaNoteItemViewModel> _topMedia;
    private int _textCount;
    private int _mediaCount;

    public NoteWorkspaceItemCollection(
        ILogger<NoteWorkspaceItemCollection> logger,
        IUiContext uiContext,
        INoteItemViewModelFactory itemViewModelFactory)
        : base(logger)
    {
        _uiContext = uiContext;
        _itemViewModelFactory = itemViewModelFactory;
    }

    public void Initialize(INote note)
    {
        _note = note;
        _note.EditingComplete += NoteOnEditingComplete;
        _note.Items.Updated += ItemsOnUpdated;
        Refresh();
    }

    public NoteWorkspaceDisplayType DisplayType
    {
        get => _displayType;
        private set => SetProperty(ref _displayType, value);
    }

    public int TextCount
    {
        get => _textCount;
        private set
        {
            // HasText is derived from the count, so it is signalled only when the count changes;
            // the same holds for HasMedia below.
            if (SetProperty(ref _textCount, value))
            {
                RaisePropertyChanged(nameof(HasText));
            }
        }
    }

    public bool HasText => TextCount > 0;

    public int MediaCount
    {
        get => _mediaCount;
        private set
        {
            if (SetProperty(ref _mediaCount, value))
            {
                RaisePropertyChanged(nameof(HasMedia));
            }
        }
    }

    public bool HasMedia => MediaCount > 0;

    public NoteTextItemViewModel FirstText
    {
        get => _firstText;
        private set => SetProperty(ref _firstText, value);
    }

    public IMediaNoteItemViewModel FirstMedia
    {
        get => _firstMedia;
        set => SetProperty(ref _firstMedia, value);
    }

    public IReadOnlyList<IMediaNoteItemViewModel> TopMedia
    {
        get => _topMedia;
        set => SetProperty(ref _topMedia, value);
    }

    private void ItemsOnUpdated(object sender, System.EventArgs e)
    {
        // Both note events lead to the same full refresh, queued through the dispatch service
        // rather than run on the raising thread.
        _uiContext.DispatchService.InvokeAsync(Refresh);
    }

    private void NoteOnEditingComplete(object sender, System.EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(Refresh);
    }

    private void Refresh()
    {
        var model = _note.Items;

        // Counts are set before the display type is chosen, because HasText and HasMedia read
        // them.
        TextCount = model.TextCount;
        MediaCount = model.MediaCount;

        // For example, two texts and one media give TextAndMedia, zero texts and five media give
        // MediaOnly, and no items give None.
        if (HasText && HasMedia)
        {
            DisplayType = NoteWorkspaceDisplayType.TextAndMedia;
        }
        else if (HasMedia)
        {
            DisplayType = NoteWorkspaceDisplayType.MediaOnly;
        }
        else if (HasText)
        {
            DisplayType = NoteWorkspaceDisplayType.TextOnly;
        }
        else
        {
            DisplayType = NoteWorkspaceDisplayType.None;
        }

        RefreshFromDisplayType();
    }

    private void RefreshFromDisplayType()
    {
        // Previous item view models are destroyed before new ones are made. None therefore leaves
        // every item property null.
        ClearAll();

        switch (DisplayType)
        {
            case NoteWorkspaceDisplayType.TextAndMedia:
                UpdateTextAndMediaDisplay();
                break;
            case NoteWorkspaceDisplayType.MediaOnly:
                UpdateMediaOnlyDisplay();
                break;
            case NoteWorkspaceDisplayType.TextOnly:
                UpdateTextOnlyDisplay();
                break;
        }
    }

    private void UpdateTextAndMediaDisplay()
    {
        SetFirstTextItem();
        SetFirstMediaItem();
    }

    private void UpdateMediaOnlyDisplay()
    {
        SetTopMediaItems();
    }

    private void UpdateTextOnlyDisplay()
    {
        SetFirstTextItem();
    }

    private void ClearAll()
    {
        // Each slot is destroyed and then set to null, so bindings are notified that the old item
        // is gone.
        FirstText?.Destroy();
        FirstText = null;

        FirstMedia?.Destroy();
        FirstMedia = null;

        TopMedia?.ForEach(x => x.Destroy());
        TopMedia = null;
    }

    private void SetFirstTextItem()
    {
        var noteItem = _note.Items.Values.OfType<ITextNoteItem>().FirstOrDefault();
        if (noteItem is not null)
        {
            // The cast requires the factory to return a NoteTextItemViewModel for a text item; any
            // other type throws InvalidCastException.
            FirstText = (NoteTextItemViewModel)_itemViewModelFactory.Create(noteItem);
        }
    }

    private void SetFirstMediaItem()
    {
        var noteItem = _note.Items.Values.OfType<IMediaNoteItem>().FirstOrDefault();
        if (noteItem is not null)
        {
            // The same rule applies here: the factory must return an IMediaNoteItemViewModel for a
            // media item.
            FirstMedia = (IMediaNoteItemViewModel)_itemViewModelFactory.Create(noteItem);
        }
    }

    private void SetTopMediaItems()
    {
        // Takes the first three media items in the collection's order.
        var topItems = _note.Items.Values
            .OfType<IMediaNoteItem>()
            .Take(TopMediaCount);

        TopMedia = topItems
            .Select(x =>_itemViewModelFactory.Create(x)).OfType<IMediaNoteItemViewModel>()
            .ToList();
    }

    public void Destroy()
    {
        _note.EditingComplete -= NoteOnEditingComplete;
        _note.Items.Updated -= ItemsOnUpdated;

        // Releases the item view models created by the last refresh.
        ClearAll();
    }
}

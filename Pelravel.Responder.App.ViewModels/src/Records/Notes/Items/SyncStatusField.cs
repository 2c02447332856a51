/*
 * Presents a media note item's expanded sync status as a display field row. It owns a private
 * MediaNoteItemSyncViewModel and copies its ExpandedSyncStatusText into Value, both at
 * construction and on every change of that property. Destroy unregisters that listener and
 * destroys the sync view model.
 */
using System.ComponentModel;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class SyncStatusField : DisplayFieldViewModel, IDestructible
{
    MediaNoteItemSyncViewModel _sync;

    public SyncStatusField(IUiContext uiContext, IMediaNoteItem media) 
        : base(Resources.Notes_SyncStatus, string.Empty)
    {
        _sync = new MediaNoteItemSyncViewModel(media, uiContext);
        _sync.RegisterPropertyChangeEvent(nameof(_sync.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);
        Value = _sync.ExpandedSyncStatusText;
    }

    void OnExpandedSyncStatusTextChanged(object sender, PropertyChangedEventArgs e)
    {
        Value = _sync?.ExpandedSyncStatusText;
    }

    /// <summary>
    /// Declared with new, so it runs only when called through a SyncStatusField reference.
    /// </summary>
    public new void Destroy()
    {
        _sync.RemovePropertyChangeEvent(nameof(_sync.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);
        _sync.Destroy();
    }
}

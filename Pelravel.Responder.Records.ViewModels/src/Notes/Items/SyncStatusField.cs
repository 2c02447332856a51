/*
 * A display field labelled as sync status. Its value follows the expanded sync status text of a
 * sync view model that this field creates for itself and owns.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.ComponentModel;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class SyncStatusField : DisplayFieldViewModel, IDestructible
{
    private MediaNoteItemSyncViewModel _sync;

    public SyncStatusField(IUiContext uiContext, IMediaNoteItem media) : base(Resources.Notes_SyncStatus, string.Empty)
    {
        _sync = new MediaNoteItemSyncViewModel(media, uiContext);
        // Registers for text changes before the first read; Destroy must unregister and then
        // destroy the owned view model.
        _sync.RegisterPropertyChangeEvent(nameof(MediaNoteItemSyncViewModel.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);
        // The base constructor starts the value as an empty string, and it is replaced here with
        // the current text.
        Value = _sync.ExpandedSyncStatusText;
    }

    private void OnExpandedSyncStatusTextChanged(object sender, PropertyChangedEventArgs e)
    {
        Value = _sync?.ExpandedSyncStatusText;
    }

    public void Destroy()
    {
        _sync.RemovePropertyChangeEvent(nameof(MediaNoteItemSyncViewModel.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);
        _sync.Destroy();
    }
}

/*
 * Contracts for media note view models: identity, file metadata, the evidence item, display date
 * and sync status with its change event. The duration variant adds a settable playback state
 * together with Play and Pause.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items
{
    public interface IMediaNoteItemViewModel : INoteItemViewModel
    {
        event EventHandler SyncStatusChanged;
        string Id { get; }
        string FileName { get; }
        bool IsImported { get; }
        Core.Media.Evidence.IEvidenceItem EvidenceItem { get; }
        DateTimeOffset? DisplayDate { get; }
        MediaNoteItemInfo NoteItemInfo { get; }
        MediaNoteItemSyncViewModel SyncStatusViewModel { get; }
    }

    public interface IDurationNoteItemViewModel : IMediaNoteItemViewModel
    {
        /// <summary>
        /// In the video view model, Play sets this to Playing and Pause sets it to None.
        /// </summary>
        NoteItemAudioVideoState State { get; set; }
        TimeSpan? Duration { get; }
        void Play();
        void Pause();
    }
}

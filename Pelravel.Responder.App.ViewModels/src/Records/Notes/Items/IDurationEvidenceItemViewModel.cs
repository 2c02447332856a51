/*
 * An evidence item with a length that can be played or paused. It holds a settable playback state
 * and a nullable duration.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public interface IDurationEvidenceItemViewModel : IEvidenceItemViewModel, IDestructible
{
    NoteItemAudioVideoState State { get; set; }

    TimeSpan? Duration { get; }

    void Play();
    void Pause();
}

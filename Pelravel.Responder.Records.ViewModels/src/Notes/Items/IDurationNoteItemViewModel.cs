using System;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    /// <summary>
    /// ViewModel for Duration based NoteItems e.g. Videos and Audios
    /// This DTO will not know about the media being played or recorded, only the state of the item.
    /// Meaning what the user intententions are. The state of the item does not mean that it is in the particular
    /// media type service(i.e. Inserting media into document).
    /// </summary>
    public interface IDurationNoteItemViewModel : IMediaNoteItemViewModel
    {
        /// <summary>
        /// State of the note item
        /// </summary>
        NoteItemAudioVideoState State { get; set; }

        /// <summary>
        /// Duration of the media. Null if not known or determinable (i.e., the file may not have been downloaded yet).
        /// </summary>
        TimeSpan? Duration { get; }

        /// <summary>
        /// Play the media.
        /// </summary>
        void Play();

        /// <summary>
        /// Pause the media.
        /// </summary>
        void Pause();
    }
}

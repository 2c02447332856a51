/*
 * Maps each note item to the view model that displays it. Text items get a text view model. Media
 * items are chosen by evidence type: photo, audio and video get their own view models, and any
 * other media type falls back to a file view model. Anything that is neither text nor media
 * throws.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using System;

namespace Pelravel.Responder.Records.ViewModels.Notes.Factories
{
    public class NoteItemViewModelFactory : INoteItemViewModelFactory
    {
        private readonly IImageSourceProvider _imageSourceProvider;
        private readonly IUiContext _uiContext;

        public NoteItemViewModelFactory(IImageSourceProvider imageSourceProvider, IUiContext uiContext)
        {
            _imageSourceProvider = imageSourceProvider;
            _uiContext = uiContext;
        }

        public INoteItemViewModel Create(INoteItem item)
        {
            // Text is checked before media, so an item implementing both interfaces is treated as
            // text.
            if (item is ITextNoteItem textNoteItem)
            {
                return new NoteTextItemViewModel(textNoteItem);
            }
            if (item is IMediaNoteItem mediaNoteItem)
            {
                if (mediaNoteItem.EvidenceType == EvidenceType.Photo)
                {
                    return new NotePhotoItemViewModel(mediaNoteItem, _imageSourceProvider, _uiContext);
                }
                if (mediaNoteItem.EvidenceType == EvidenceType.Audio)
                {
                    return new NoteAudioItemViewModel(mediaNoteItem, _uiContext);
                }
                if (mediaNoteItem.EvidenceType == EvidenceType.Video)
                {
                    return new NoteVideoItemViewModel(mediaNoteItem, _imageSourceProvider, _uiContext);
                }
                // Any media type other than photo, audio or video is shown as a generic file.
                return new NoteFileItemViewModel(mediaNoteItem, _uiContext);
            }
            // Reached only by items that are neither text nor media note items.
            throw new ArgumentOutOfRangeException();
        }
    }
}

/*
 * Builds the matching view model for a note item. Text items become text views. Media items are
 * routed by evidence type to photo, audio or video views, and every other evidence type becomes a
 * file view. Items that are neither text nor media are rejected. All created view models share
 * this factory's UI context and image source provider, and each gets a logger typed to its own
 * class from the context's logger factory.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Factories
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
            // The text check runs first, so an item that implements both interfaces becomes a text
            // view.
            if (item is ITextNoteItem textItem)
                return new NoteTextItemViewModel(CreateLogger<NoteTextItemViewModel>(), _uiContext, textItem);

            if (item is IMediaNoteItem mediaItem)
            {
                // Only photo and video views receive the image source provider; the audio and file
                // views take none.
                if (mediaItem.EvidenceType == EvidenceType.Photo)
                    return new NotePhotoItemViewModel(CreateLogger<NotePhotoItemViewModel>(), _uiContext, mediaItem, _imageSourceProvider);

                if (mediaItem.EvidenceType == EvidenceType.Audio)
                    return new NoteAudioItemViewModel(CreateLogger<NoteAudioItemViewModel>(), _uiContext, mediaItem);

                if (mediaItem.EvidenceType == EvidenceType.Video)
                    return new NoteVideoItemViewModel(CreateLogger<NoteVideoItemViewModel>(),
                                                      _uiContext,
                                                      mediaItem,
                                                      _imageSourceProvider);

                return new NoteFileItemViewModel(CreateLogger<NoteFileItemViewModel>(), _uiContext, mediaItem);
            }

            // Also reached for a null item, because a pattern match against null never succeeds.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// The logger category comes from T, so log output names the concrete view model.
        /// </summary>
        private ILogger<T> CreateLogger<T>() => _uiContext.LoggerFactory.CreateLogger<T>();
    }
}

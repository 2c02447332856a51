/*
 * Exposes a photo note item as three image sources built over the same evidence item: the full
 * image, a placeholder and a thumbnail. Destroy releases each source and clears its property
 * before running base cleanup.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Image;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NotePhotoItemViewModel : BaseMediaNoteItemViewModel<IMediaNoteItem>
{
    ImageSourceViewModel _fullSource;
    ImageSourceViewModel _placeholderSource;
    ImageSourceViewModel _thumbnailSource;

    public NotePhotoItemViewModel(ILogger<NotePhotoItemViewModel> logger, IUiContext uiContext, IMediaNoteItem item, IImageSourceProvider imageSourceProvider) : base(logger, uiContext, item)
    {
        var evidence = item.EvidenceItem;
        // The three sources name the Full, Placeholder and Thumbnail representations.
        _fullSource = new ImageSourceViewModel(evidence, imageSourceProvider, uiContext, EvidenceRepresentation.Full);
        _placeholderSource =
            new ImageSourceViewModel(evidence, imageSourceProvider, uiContext, EvidenceRepresentation.Placeholder);
        _thumbnailSource =
            new ImageSourceViewModel(evidence, imageSourceProvider, uiContext, EvidenceRepresentation.Thumbnail);
    }

    public ImageSourceViewModel FullSource { get => _fullSource; private set => SetProperty(ref _fullSource, value); }

    public ImageSourceViewModel PlaceholderSource { get => _placeholderSource; private set => SetProperty(ref _placeholderSource, value); }

    public ImageSourceViewModel ThumbnailSource { get => _thumbnailSource; private set => SetProperty(ref _thumbnailSource, value); }

    /// <summary>
    /// Each source is destroyed and then set to null through its setter, which raises a change
    /// notification. The null-conditional calls make a second Destroy skip sources that are already
    /// cleared.
    /// </summary>
    public override void Destroy()
    {
        FullSource?.Destroy();
        FullSource = null;
        PlaceholderSource?.Destroy();
        PlaceholderSource = null;
        ThumbnailSource?.Destroy();
        ThumbnailSource = null;

        base.Destroy();
    }
}

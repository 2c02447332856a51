/*
 * Photo note item view model that exposes three ImageSourceViewModel instances over the same
 * evidence item, one each for the full, placeholder and thumbnail representations. Each source
 * loads its image only after a view registers with it. The item owns all three, and Destroy tears
 * them down before calling the base class.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Image;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class NotePhotoItemViewModel : BaseMediaNoteItemViewModel<IMediaNoteItem>
{
    private ImageSourceViewModel _fullSource;
    private ImageSourceViewModel _placeholderSource;
    private ImageSourceViewModel _thumbnailSource;

    public NotePhotoItemViewModel(IMediaNoteItem item, IImageSourceProvider imageSourceProvider, IUiContext uiContext)
        : base(item, uiContext)
    {
        var evidenceItem = item.EvidenceItem;

        // Each source subscribes to the evidence item's RepresentationAvailable event in its
        // constructor, which is why all three are destroyed in Destroy.
        _fullSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, uiContext, EvidenceRepresentation.Full);
        _placeholderSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, uiContext, EvidenceRepresentation.Placeholder);
        _thumbnailSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, uiContext, EvidenceRepresentation.Thumbnail);
    }


    public ImageSourceViewModel FullSource
    {
        get => _fullSource;
        private set => SetProperty(ref _fullSource, value);
    }

    public ImageSourceViewModel PlaceholderSource
    {
        get => _placeholderSource;
        private set => SetProperty(ref _placeholderSource, value);
    }

    public ImageSourceViewModel ThumbnailSource
    {
        get => _thumbnailSource;
        private set => SetProperty(ref _thumbnailSource, value);
    }

    public override void Destroy()
    {
        FullSource?.Destroy();
        // Setting each property to null raises change notifications so bound views let go of the
        // source; the null-conditional calls skip sources already cleared by an earlier Destroy.
        FullSource = null;
        PlaceholderSource?.Destroy();
        PlaceholderSource = null;
        ThumbnailSource?.Destroy();
        ThumbnailSource = null;

        base.Destroy();
    }
}

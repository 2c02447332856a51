/*
 * Presents a photo evidence item through three image source view models, for the original,
 * placeholder and thumbnail representations of the same item. They are built in Initialize once
 * the base has set EvidenceItem. Destroy destroys each one and clears its property.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Image;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemPhotoViewModel : BaseEvidenceItemViewModel
{
    private readonly IImageSourceProvider _imageSourceProvider;

    public EvidenceItemPhotoViewModel(ILogger<EvidenceItemPhotoViewModel> logger, IUiContext uiContext, IImageSourceProvider imageSourceProvider) : base(logger, uiContext)
    {
        _imageSourceProvider = imageSourceProvider;
    }

    public override void Initialize(IEvidenceItem evidenceItem, IEvidenceItemInfo parentInfo)
    {
        base.Initialize(evidenceItem, parentInfo);

        // All three wrap the same evidence item with a different representation, so a view can
        // bind to whichever size it needs.
        FullSource = CreateImageSourceViewModel(EvidenceRepresentation.Full);
        PlaceholderSource = CreateImageSourceViewModel(EvidenceRepresentation.Placeholder);
        ThumbnailSource = CreateImageSourceViewModel(EvidenceRepresentation.Thumbnail);
    }

    public ImageSourceViewModel FullSource { get; private set;}
    
    public ImageSourceViewModel PlaceholderSource { get; private set;}
    
    public ImageSourceViewModel ThumbnailSource { get; private set;}

    private ImageSourceViewModel CreateImageSourceViewModel(EvidenceRepresentation representation)
    {
        // This reads EvidenceItem, so it only works after base.Initialize has run.
        return new ImageSourceViewModel(EvidenceItem, _imageSourceProvider, _uiContext, representation);
    }

    public override void Destroy()
    {
        base.Destroy();

        FullSource?.Destroy();
        // Each source is nulled after it is destroyed, so a repeated Destroy call skips it through
        // the null-conditional check.
        FullSource = null;
        
        PlaceholderSource?.Destroy();
        PlaceholderSource = null;

        ThumbnailSource?.Destroy();
        ThumbnailSource = null;
    }
}

/*
 * Loads one representation of an evidence item into an image source only while at least one viewer
 * is registered for it, so viewers share one image and it is released when the last one leaves.
 * Registration asks the item for the representation at user-initiated priority, records the
 * viewer, and loads the image if it is already available. Otherwise a RepresentationAvailable
 * event later retries the load. Changes to the viewer list and image run under a single-slot
 * semaphore.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Image;

public class ImageSourceViewModel : BaseViewModel, IImageSource, IDestructible
{
    private readonly IEvidenceItem _evidenceItem;
    private readonly IImageSourceProvider _imageSourceProvider;
    private readonly IUiContext _uiContext;
    private readonly EvidenceRepresentation _representation;

    /// <summary>
    /// Holds distinct viewer objects; its count decides whether the image is loaded or released.
    /// </summary>
    private readonly List<object> _references;
    private readonly SemaphoreSlim _lock;

    private object _imageSource;

    public ImageSourceViewModel(IEvidenceItem evidenceItem,
                                IImageSourceProvider imageSourceProvider,
                                IUiContext uiContext,
                                EvidenceRepresentation representation)
    {
        _evidenceItem = evidenceItem;
        _imageSourceProvider = imageSourceProvider;
        _uiContext = uiContext;
        _representation = representation;
        _references = new List<object>();
        // With an initial and maximum count of 1, at most one register, unregister or load step
        // holds the lock at a time.
        _lock = new SemaphoreSlim(1, 1);

        if (_evidenceItem != null)
        {
            _evidenceItem.EvidenceRepresentations.RepresentationAvailable += PhotoEvidenceItemOnRepresentationAvailable;
        }
    }

    public object ImageSource
    {
        get => _imageSource;
        private set => SetProperty(ref _imageSource, value);
    }

    public void RegisterForImageSource(object reference)
    {
        // The representation is requested on every registration, even when the image is already
        // loaded.
        _evidenceItem.RequestRepresentation(_representation, DownloadPriority.UserRequested);
        _lock.Run(() => RegisterForImageSourceAsyncUnsafe(reference));
    }

    private async Task RegisterForImageSourceAsyncUnsafe(object reference)
    {
        AddToReferencesUnsafe(reference);

        await GetImageSourceAsyncUnsafe();
    }

    private void AddToReferencesUnsafe(object reference)
    {
        // Registering the same object twice keeps a single entry, so one unregister is enough to
        // release it.
        if (!_references.Contains(reference))
        {
            _references.Add(reference);
        }
    }

    public void UnRegisterForImageSource(object reference)
    {
        _lock.Run(() => UnRegisterForImageSourceUnsafe(reference));
    }

    private void UnRegisterForImageSourceUnsafe(object reference)
    {
        RemoveFromReferencesUnsafe(reference);
        CheckClearImageSourceUnsafe();
    }

    private void RemoveFromReferencesUnsafe(object reference)
    {
        if (_references.Contains(reference))
        {
            _references.Remove(reference);
        }
    }

    private void CheckClearImageSourceUnsafe()
    {
        // For example, with two viewers registered and one leaving, the count is 1 and the image
        // stays. When the second leaves, the count drops to 0 and ImageSource becomes null.
        if (_references.Count == 0)
        {
            ImageSource = null;
        }
    }

    private bool IsImageAvailable()
    {
        return _evidenceItem.RepresentationAvailable(_representation);
    }

    private Task GetImageSourceAsync()
    {
        return _lock.Run(GetImageSourceAsyncUnsafe);
    }

    private async Task GetImageSourceAsyncUnsafe()
    {
        // All three must hold: someone is registered, nothing is loaded yet, and the
        // representation is available. Calls from registration and from the availability event
        // therefore load the image at most once until it is cleared.
        if (_references.Count > 0 && _imageSource == null && IsImageAvailable())
        {
            ImageSource = await _imageSourceProvider.GetImageSourceAsync(_evidenceItem, _representation);
        }
    }

    private void PhotoEvidenceItemOnRepresentationAvailable(object sender, System.EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(GetImageSourceAsync);
    }

    public void Destroy()
    {
        if (_evidenceItem != null)
        {
            _evidenceItem.EvidenceRepresentations.RepresentationAvailable -= PhotoEvidenceItemOnRepresentationAvailable;
        }
        // Clears the image even if viewers are still registered.
        ImageSource = null;
    }
}

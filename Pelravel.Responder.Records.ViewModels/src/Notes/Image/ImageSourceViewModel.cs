/*
 * Loads one representation of an evidence item as an image source, and keeps it only while at
 * least one reference has registered interest. Registering asks the evidence item for the
 * representation, then adds the reference and fetches the image through the semaphore's Run
 * helper. The fetch happens only if the representation is available and no image is held yet. When
 * the evidence item reports a representation as available, the fetch is dispatched through the UI
 * context and tried again. Unregistering removes the reference and clears the image once none
 * remain, and Destroy detaches the event handler and clears the image.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.Image;

public class ImageSourceViewModel : ViewModelBase, IImageSource, IDestructible
{
    /// <summary>
    /// May be null; the constructor and Destroy check for that before touching its events.
    /// </summary>
    private readonly IEvidenceItem _evidenceItem;
    private readonly IImageSourceProvider _imageSourceProvider;
    private readonly IUiContext _uiContext;
    private readonly EvidenceRepresentation _representation;

    /// <summary>
    /// Distinct registrants; the image is kept only while this list is non-empty.
    /// </summary>
    private readonly List<object> _references;
    /// <summary>
    /// Single-slot semaphore; the methods ending in Unsafe are called here only from inside
    /// _lock.Run, so register, unregister and fetch steps go through this one semaphore.
    /// </summary>
    private readonly SemaphoreSlim _lock;

    /// <summary>
    /// Null means not loaded; the fetch uses this to skip loading an image it already holds.
    /// </summary>
    private object _imageSource;

    public ImageSourceViewModel(IEvidenceItem evidenceItem, IImageSourceProvider imageSourceProvider,
        IUiContext uiContext, EvidenceRepresentation representation)
    {
        _evidenceItem = evidenceItem;
        _imageSourceProvider = imageSourceProvider;
        _uiContext = uiContext;
        _representation = representation;

        _references = new List<object>();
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
        // The representation is requested outside the lock. If it is not yet available, the fetch
        // below does nothing, and the RepresentationAvailable handler retries it later.
        _evidenceItem.RequestRepresentation(_representation);
        
        _lock.Run(() => RegisterForImageSourceAsyncUnsafe(reference));
    }

    private async Task RegisterForImageSourceAsyncUnsafe(object reference)
    {
        // The reference must be added first, because the fetch runs only while the reference count
        // is above zero.
        AddToReferencesUnsafe(reference);
        
        await GetImageSourceAsyncUnsafe();
    }

    private void AddToReferencesUnsafe(object reference)
    {
        // A duplicate registration is ignored, so a single unregister always releases that
        // reference.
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
        // The last unregister drops the image; a later register fetches it again because
        // _imageSource is back to null.
        if (_references.Count == 0)
        {
            ImageSource = null;
        }
    }

    #region UnsafeMethods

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
        // Example: with one reference, no image and the representation available, the provider is
        // called. With the image already set, or with zero references, nothing is fetched.
        if (_references.Count > 0 && _imageSource == null && IsImageAvailable())
        {
            ImageSource = await _imageSourceProvider.GetImageSourceAsync(_evidenceItem, _representation);
        }
    }

    #endregion

    private void PhotoEvidenceItemOnRepresentationAvailable(object sender, EventArgs e)
    {
        // The event is not filtered by representation, so IsImageAvailable inside the fetch
        // decides whether this instance loads anything.
        _uiContext.DispatchService.InvokeAsync(GetImageSourceAsync);
    }

    public void Destroy()
    {
        if (_evidenceItem != null)
        {
            _evidenceItem.EvidenceRepresentations.RepresentationAvailable -= PhotoEvidenceItemOnRepresentationAvailable;
        }

        // References are left in place; only the image and the subscription are dropped.
        ImageSource = null;
    }
}

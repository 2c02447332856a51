/*
 * Downloads a thumbnail image lazily, at most once per URL, through the context's thumbnail
 * client. Flags guarded by _lock stop a download from being started twice, and Updated fires after
 * every URL change and after every finished download.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraThumbnail(ICameraContext _cameraContext) : ICameraThumbnail
{
    #region - Events -

    public event EventHandler? Updated;

    #endregion
    #region - Fields -

    private string? _url;
    private readonly object _lock = new();

    private byte[]? _thumbnail;
    private bool _hasDownloaded;
    private bool _isDownloading;

    #endregion
    #region - Properties -

    public byte[]? Thumbnail
    {
        get
        {
            lock (_lock)
            {
                return _thumbnail;
            }
        }
    }

    public bool IsDownloading
    {
        get
        {
            lock (_lock)
            {
                return _isDownloading;
            }
        }
    }

    #endregion
    #region - Public Methods -

    public void RequestThumbnail()
    {
        string? url = null;
        lock (_lock)
        {
            // _isDownloading is claimed inside the lock, so concurrent requests start at most one
            // download. Without a URL, url stays null and DownloadAsync returns immediately.
            if (_hasDownloaded is false && _isDownloading is false && _url is not null)
            {
                _isDownloading = true;
                url = _url;
            }
        }

        DownloadAsync(url);
    }

    public void UpdateUrl(string url)
    {
        lock (_lock)
        {
            // Once an image is stored, later URLs are ignored. Updated is still raised.
            if (_thumbnail is null && !(_isDownloading && Equals(_url, url)))
            {
                _url = url;
                _isDownloading = false;
                _hasDownloaded = false;
            }
        }

        RaiseUpdated();
    }

    #endregion
    #region - Private Methods -

    private async Task DownloadAsync(string? url)
    {
        if (url is null)
        {
            return;
        }
        
        var thumbnail = await _cameraContext.ThumbnailClient.GetThumbnailAsync(url);
        lock (_lock)
        {
            // The result is kept only if the URL did not change during the download. A null result
            // from a failed fetch still sets _hasDownloaded, so that URL is not requested again.
            if (Equals(_url, url))
            {
                _thumbnail = thumbnail;
                _isDownloading = false;
                _hasDownloaded = true;
            }
        }

        RaiseUpdated();
    }

    private void RaiseUpdated()
    {
        Updated?.Invoke(this, EventArgs.Empty);
    }

    #endregion
    #region - Overrides -

    public override string ToString()
    {
        return _url!;
    }

    #endregion
}

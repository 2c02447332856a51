/*
 * Wraps one file on disk picked for import as evidence. LoadFileInfoAsync reads the file's name,
 * creation date, size, content type and, for video or audio, duration through the Windows storage
 * API into fields, and records failures as an error code instead of throwing.
 * CreateAndInitializeEvidenceItem turns those fields into an evidence item through the evidence
 * service, so it depends on LoadFileInfoAsync having run first. Without that, the item gets a
 * default evidence type, no content type and no duration. CaptureAsync copies the raw file bytes
 * into a caller's stream, and GetThumbnailAsync builds a preview image from the loaded storage
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Windows.Storage;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.File;

public class FileEvidenceMediaCapture : IEvidenceMediaRecording, IFileMediaCapture
{
    /// <summary>
    /// Compared with FileSize.Gigabytes in LoadFileInfoAsync. A 3 GB file is flagged
    /// ExceedsFileSize, but loading still continues.
    /// </summary>
    private const          double                                 MaxFileSizeGb = 2;
    private readonly       ILogger<FileEvidenceMediaCapture>      _logger;
    private readonly       IInternalEvidenceService        _evidenceService;
    private readonly       string                                 _path;
    private readonly       ILocationService                _locationService;
    private readonly       ITimeProvider                    _timeProvider;
    private                string?                                _fileName;
    /// <summary>
    /// A random GUID fixed for the object's lifetime. It keys the evidence item and is part of the
    /// upload name, so repeated CreateAndInitializeEvidenceItem calls ask GetOrCreateInternalItem
    /// for the same id.
    /// </summary>
    private readonly       string                                 _id;
    private                FileMediaCaptureError                  _error;
    private                StorageFile?                           _storageFile;
    private                string?                                _contentType;
    private                EvidenceType                           _evidenceType;
    private                TimeSpan?                              _duration;
    private                string?                                _uploadFileName;
    private                DateTimeOffset                         _originalCreationDate;
    private                FileSize                               _fileSize;

    /// <summary>
    /// Falls back to the full path until LoadFileInfoAsync has set the bare file name.
    /// </summary>
    public string Filename => _fileName ?? _path;
    /// <summary>
    /// Stays null until LoadFileInfoAsync reaches GetUploadFileName; the ! only silences the
    /// compiler's null check.
    /// </summary>
    public string UploadFileName => _uploadFileName!;
    public DateTimeOffset CreationDate { get; set; }
    public FileMediaCaptureError Error => _error;
    public FileSize FileSize => _fileSize;


    public FileEvidenceMediaCapture(ILogger<FileEvidenceMediaCapture> logger, IInternalEvidenceService evidenceService,
                                    string path, ILocationService locationService, ITimeProvider timeProvider)
    {
        _logger = logger;
        _evidenceService = evidenceService;
        _path = path;
        _locationService = locationService;
        _timeProvider = timeProvider;
        _id = Guid.NewGuid().ToString();
    }

    // IMediaCapture Implementation
    public StorageFile? StorageFile => _storageFile;

    public string FilePath => _path;

    /// <summary>
    /// The cancellation checks sit inside the try, so a cancelled token ends in the catch below. It
    /// is logged and reported as Unknown rather than propagated to the caller.
    /// </summary>
    public async Task LoadFileInfoAsync(CancellationToken token)
    {
        try
        {
            token.ThrowIfCancellationRequested();
            // Cleared at the start so that reloading drops an error left by an earlier attempt.
            _error = FileMediaCaptureError.None;
            _storageFile = await StorageFile.GetFileFromPathAsync(_path);
            _fileName = _storageFile.Name;
            _originalCreationDate = _storageFile.DateCreated;
            CreationDate = _originalCreationDate; // save creation date in memory, so we can modify client-side and restore server-side if necessary
            token.ThrowIfCancellationRequested();
            var fileProperties = await _storageFile.GetBasicPropertiesAsync();
            _fileSize = FileSize.FromBytes(fileProperties.Size);
            // An oversized file is only flagged here. Content type, upload name and duration are
            // still filled in afterwards.
            if (_fileSize.Gigabytes > MaxFileSizeGb)
            {
                _error = FileMediaCaptureError.ExceedsFileSize;
            }

            _contentType = _storageFile.GetContentTypeWithFallbacks();
            _evidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(_contentType);
            // Built from the evidence type, the id and the file extension. For example, a Video
            // file with type ".mp4" gives "Import-Video-" followed by the id and ".mp4".
            _uploadFileName = GetUploadFileName(_storageFile);

            // Only time-based media get a duration. For anything else _duration stays null, and
            // the evidence item gets no EndTime.
            if (_evidenceType is EvidenceType.Video or EvidenceType.Audio)
            {
                token.ThrowIfCancellationRequested();
                _duration = await GetDurationAsync(_storageFile);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error loading info for file {file}", _path);
            _error = FileMediaCaptureError.Unknown;
        }
    }

    /// <summary>
    /// Uses whatever LoadFileInfoAsync stored, and CreationDate may have been changed by the caller
    /// since then.
    /// </summary>
    public IInternalEvidenceItem CreateAndInitializeEvidenceItem()
    {
        var item = _evidenceService.GetOrCreateInternalItem(_id, _evidenceType);
        item.StartTime = CreationDate;
        // EndTime is the start plus the media length. For example, a start of 10:00:00 and a
        // duration of 90 s give 10:01:30.
        if (_duration != null) item.EndTime = item.StartTime + _duration.Value;
        // The import timestamp is the current local time, not the file's creation date.
        item.SetImportProperties(_fileName, _timeProvider.GetLocalNow(), FileAttachmentSource.FILE_IMPORT);

        var lastKnownLocation = _locationService.GetLastKnownLocation();
        // Gets an empty list rather than null when no location is known, and otherwise holds just
        // the single last known location.
        item.Locations = lastKnownLocation == null ? new List<ILocation>() : new List<ILocation> {lastKnownLocation};

        item.SetCapturing(_contentType);
        return item;
    }

    private async Task<TimeSpan> GetDurationAsync(StorageFile storageFile)
    {
        var videoProperties = await storageFile.Properties.GetVideoPropertiesAsync();
        return videoProperties.Duration;
    }

    private string GetUploadFileName(StorageFile storageFile)
    {
        return $"Import-{_evidenceType}-{_id}{storageFile.FileType}";
    }

    public async Task<object?> GetThumbnailAsync()
    {
        try
        {
            // Any exception here is logged and turned into a null result, so callers must handle a
            // missing thumbnail.
            await using var stream = await _storageFile.GetThumbnailStream(true);
            return ImageUtil.CreateBitmapImage(stream);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Could not get thumbnail for file {id}", _id);
        }

        return null;
    }

    /// <summary>
    /// Reads directly from _path rather than through _storageFile, and FileShare.Read lets other
    /// readers open the file during the copy. Unlike LoadFileInfoAsync, exceptions reach the
    /// caller.
    /// </summary>
    public async Task CaptureAsync(Stream stream)
    {
        await using var fileStream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read);
        await fileStream.CopyToAsync(stream);
    }

    public void NotifyCaptureError()
    {
        // Overwrites any earlier error, including ExceedsFileSize, with Unknown.
        _error = FileMediaCaptureError.Unknown;
    }

}

/*
 * Wraps one imported file capture for editing and exposes the file's details. The user can retype
 * the creation date as text, and a parsed date is written back to the capture only when it is no
 * later than the moment this wrapper was built. The thumbnail is fetched on first read and
 * published through property change when it arrives; Destroy drops it.
 */
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public class FileMediaCaptureViewModel : ViewModelBase, IDestructible
{
    private readonly IFileMediaCapture _file;
    /// <summary>
    /// Fixed at construction, so typed dates are checked against this moment rather than the
    /// current time.
    /// </summary>
    private readonly DateTimeOffset _importTime;
    private string _creationDate;
    private bool _hasError;
    private object _thumbnail;
    private bool _thumbnailRequested;
    private string _errorText;

    public FileMediaCaptureViewModel(IFileMediaCapture file)
    {
        _file = file;
        // Assigned to the field directly, so the initial text is not parsed or validated and
        // HasError starts false.
        _creationDate = _file.CreationDate.ToTimestampDisplayValue();
        _importTime = DateTimeOffset.Now;
    }

    public IFileMediaCapture File => _file;

    public string Filename => _file.Filename;

    public FileSize FileSize => _file.FileSize;

    public FileMediaCaptureError FileError => _file.Error;

    public string FilePath => _file.FilePath;

    public string CreationDate
    {
        get => _creationDate;
        set
        {
            // Parsing runs only when the text changes; invalid text stays displayed while the
            // capture keeps its previous date.
            if (!SetProperty(ref _creationDate, value)) return;

            UpdateDateFromText(value);
        }
    }

    public bool HasError
    {
        get => _hasError;
        private set
        {
            if (!SetProperty(ref _hasError, value)) return;

            // Raised only when HasError actually changes, so repeated invalid edits fire it once.
            HasErrorChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler HasErrorChanged;

    public string ErrorText
    {
        get => _errorText;
        private set
        {
            SetProperty(ref _errorText, value);
        }
    }

    public object Thumbnail
    {
        get
        {
            // The first read starts the load and returns the current value, which stays null until
            // GetThumbnailAsync completes and the setter raises the change.
            if (!_thumbnailRequested)
            {
                _thumbnailRequested = true;
                FireGetThumbnail();
            }

            return _thumbnail;
        }
        private set => SetProperty(ref _thumbnail, value);
    }

    private void FireGetThumbnail()
    {
        GetThumbnailAsync();
    }

    private async Task GetThumbnailAsync()
    {
        Thumbnail = await _file.GetThumbnailAsync();
    }

    private void UpdateDateFromText(string text)
    {
        // A parse that succeeds but yields no value is treated like a failed parse.
        if (DateParsing.TryParseTimestampLocal(text, out var timestamp) && timestamp.HasValue)
        {
            // Example: if this wrapper was built at 10:00, a typed 10:05 is rejected even when the
            // clock now reads 10:10.
            if (_importTime < timestamp)
            {
                HasError = true;
                ErrorText = Core.DataModel.Services.Properties.Resources.DataModel_InvalidDateTime_MaxNow;
            }
            else
            {
                // Only a parsed timestamp no later than _importTime reaches the capture.
                _file.CreationDate = timestamp.Value;
                HasError = false;
            }
        }
        else
        {
            HasError = true;
            ErrorText = Resources.Records_InvalidValue;
        }
    }

    public void Destroy()
    {
        Thumbnail = null;
    }
}

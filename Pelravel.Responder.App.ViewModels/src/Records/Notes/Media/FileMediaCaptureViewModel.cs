/*
 * Wraps one file capture for display and for editing its creation date. The date is shown as text,
 * and each changed text is parsed as a local timestamp that is either written back to the capture
 * or marked as an error. A date later than the moment this object was built counts as invalid.
 * HasErrorChanged fires only when the error flag flips, and the import dialog relies on it to
 * re-check whether import is allowed. The thumbnail loads lazily the first time a binding reads
 * it.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Infrastructure.Util.File;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public class FileMediaCaptureViewModel : BaseViewModel, IDestructible
    {
        private readonly IFileMediaCapture _file;
        /// <summary>
        /// Upper bound for valid dates, fixed once at construction. If the row is built at 10:00,
        /// then 10:05 on the same day is rejected even when it is typed at 10:10.
        /// </summary>
        private readonly DateTimeOffset _importTime;

        public event EventHandler HasErrorChanged;
        
        private string _creationDate;
        private bool _hasError;
        private object _thumbnail;
        private bool _thumbnailRequested;
        private string _errorText;

        public FileMediaCaptureViewModel(IFileMediaCapture file)
        {
            _file = file;
            // Seeds the text from the capture without validating it, so HasError starts false.
            _creationDate = _file.CreationDate.ToTimestampValue();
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
                // Parses only when the text differs from the current value.
                if (SetProperty(ref _creationDate, value))
                {
                    UpdateDateFromText(value);
                }
            }
        }

        public bool HasError
        {
            get => _hasError;
            private set
            {
                if (SetProperty(ref _hasError, value))
                {
                    // Raised only when the flag actually flips, so several invalid edits in a row
                    // notify listeners once.
                    HasErrorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string ErrorText
        {
            get => _errorText;
            private set => SetProperty(ref _errorText, value);
        }

        public object Thumbnail
        {
            get
            {
                // The first read starts a single background load. That read and any later reads
                // return null until the load completes, and the setter then notifies the binding.
                if (!_thumbnailRequested)
                {
                    _thumbnailRequested = true;
                    FireGetThumbnail();
                }
                return _thumbnail;
            }
            private set => SetProperty(ref _thumbnail, value);
        }

        private void FireGetThumbnail() => _ = GetThumbnailAsync();
        private async Task GetThumbnailAsync()
        {
            Thumbnail = await _file.GetThumbnailAsync();
        }

        private void UpdateDateFromText(string text)
        {
            if (DateParsing.TryParseTimestampLocal(text, out var date) && date != null)
            {
                // Only dates strictly after the import time are rejected; a date equal to it is
                // accepted.
                if (_importTime < date)
                {
                    HasError = true;
                    ErrorText = Resources.DataModel_InvalidDateTime_MaxNow;
                }
                else
                {
                    // Only valid dates reach the capture, so an invalid edit leaves its last valid
                    // date in place.
                    _file.CreationDate = date.Value;
                    HasError = false;
                }
            }
            else
            {
                // Covers both a failed parse and a parse that yields no value.
                HasError = true;
                ErrorText = global::Pelravel.Responder.App.ViewModels.Records.Properties.Resources.Records_InvalidValue;
            }
        }

        public void Destroy()
        {
            Thumbnail = null;
        }
    }
}

/*
 * Wraps a camera thumbnail so the view can show its image bytes and a downloading flag. Reading
 * Thumbnail asks the model to request the image, so loading is started by the view reading the
 * property. Model Updated events are dispatched to the UI thread, where Refresh copies the flag
 * and bytes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.App.ViewModels.Camera.Recordings
{
    public class CameraThumbnailViewModel : BaseLoggingViewModel, IParameterizedViewModel<ICameraThumbnail>, IDestructible
    {
        private ICameraThumbnail _model;
        private byte[] _thumbnail;
        private bool _isDownloading;

        public CameraThumbnailViewModel(ILogger<CameraThumbnailViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        public bool IsDownloading
        {
            get => _isDownloading;
            private set => SetProperty(ref _isDownloading, value);
        }

        public byte[] Thumbnail
        {
            get
            {
                // Called on every read, including reads made in response to the change
                // notification from Refresh.
                _model?.RequestThumbnail();
                return _thumbnail;
            }
            // Stays null until the model has image bytes.
            private set => SetProperty(ref _thumbnail, value);
        }

        public void Initialize(ICameraThumbnail thumbnail)
        {
            _model = thumbnail;
            _model.Updated += ThumbnailOnUpdated;
            Refresh();
        }

        private void ThumbnailOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        private void Refresh()
        {
            IsDownloading = _model.IsDownloading;
            Thumbnail = _model.Thumbnail;
            // Raised explicitly because SetProperty notifies only when the reference changes, and
            // the view must re-read the property after each model update.
            RaisePropertyChanged(nameof(Thumbnail));
        }

        public void Destroy()
        {
            _model.Updated -= ThumbnailOnUpdated;
        }
    }
}

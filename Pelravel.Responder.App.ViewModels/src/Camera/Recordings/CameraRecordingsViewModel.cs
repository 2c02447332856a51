/*
 * Keeps a sorted, UI-bound list of recording view models in step with the recording service's
 * observable change set. Changes are moved onto the dispatcher scheduler, each recording is
 * wrapped through the parameterized view model factory, and the list is ordered newest StartTime
 * first. Removed items are destroyed as they leave, and Destroy ends the subscription and destroys
 * those still held.
 */
using DynamicData;
using DynamicData.Binding;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Camera.Recordings
{
    public class CameraRecordingsViewModel : BaseLoggingViewModel, IDestructible
    {
        private readonly IDisposable _recordingChanges;
        private readonly ReadOnlyObservableCollection<CameraRecordingViewModel> _recordings;

        public CameraRecordingsViewModel(ILogger<CameraRecordingsViewModel> logger, IUiContext uiContext, ICameraService cameraService)
            : base(logger, uiContext)
        {
            _recordingChanges = cameraService.RecordingService.ConnectToRecordings()
                .ObserveOn(_uiContext.DispatchService.Scheduler)
                .Transform(CreateRecordingViewModel)
                .SortAndBind(out _recordings, CreateSort())
                .OnItemRemoved(OnRecordingRemoved)
                .Subscribe();
        }

        public ReadOnlyObservableCollection<CameraRecordingViewModel> Recordings => _recordings;

        private CameraRecordingViewModel CreateRecordingViewModel(ICameraRecording recording)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CameraRecordingViewModel, ICameraRecording>(recording);
        }

        private void OnRecordingRemoved(CameraRecordingViewModel recording)
        {
            recording.Destroy();
        }

        private static SortExpressionComparer<CameraRecordingViewModel> CreateSort()
        {
            return SortExpressionComparer<CameraRecordingViewModel>.Descending(t => t.StartTime);
        }

        public void Destroy()
        {
            _recordingChanges?.Dispose();
            // Disposing first stops further changes from arriving while the remaining items are
            // destroyed.
            _recordings?.ForEach(x => x.Destroy());
        }
    }
}

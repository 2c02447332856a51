/*
 * Capture step that reads a barcode from a camera or a text file and then moves to the result step
 * with the decoded text. Navigation stores the entity data, the callback and the incident key,
 * sets the title and starts detection on the selected device. Starting first stops any earlier
 * session. It then subscribes the preview monitor and detection service events and applies the
 * start-up result. Detections, file reads and errors are sent through the dispatch service before
 * they change state. A detection stores the text and navigates at once. An error stops detection
 * and shows the error overlay. Changing the device restarts detection, leaving the step stops it,
 * and Destroy also disposes the detection service and the device selector.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Core.Media.Capture.Barcode;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using UtilResources = Pelravel.Responder.Infrastructure.Util.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class EntityBarcodeScanViewModel : BaseWizardItemViewModel, IEntityBarcodeScanViewModel
{
    private readonly IEvidenceMediaCaptureService _mediaCaptureService;
    private readonly IBarcodeDetectionService _barcodeDetectionService;
    
    private ActionCommandBase? _parseFileCommand;
    private ActionCommandBase? _navigateResultCommand;

    private string? _textResult;
    private object? _videoPreview;
    /// <summary>
    /// Replaced on every start. It is not cleared when detection stops; only its preview handler is
    /// removed.
    /// </summary>
    private IVideoPreviewMonitor? _videoPreviewMonitor;

    private int _startVersion;
    private bool _isDetecting;
    private bool _hasError;
    private bool _supportsVideo;
    
    private IEntityData? _entityData;
    private Action<IEntityData>? _callback;
    private ICadIncidentKey? _associatedIncidentKey;

    public EntityBarcodeScanViewModel(
        ILogger<EntityBarcodeScanViewModel> logger,
        IEvidenceMediaCaptureService mediaCaptureService,
        IMediaDeviceChoiceSelector mediaDeviceChoiceSelector,
        IBarcodeDetectionService barcodeDetectionService,
        IUiContext uiContext
    ) : base(logger, uiContext)
    {
        _mediaCaptureService = mediaCaptureService;
        _barcodeDetectionService = barcodeDetectionService;
        DeviceChoice = mediaDeviceChoiceSelector;
        // The handler is subscribed before Initialize, so any selection change raised while the
        // watcher is set up already restarts detection.
        DeviceChoice.OnSelectedDeviceChanged += DeviceChoiceOnOnSelectedDeviceChanged;
        
        DeviceChoice.Initialize(mediaCaptureService.BarcodeDeviceWatcher);
    }

    public IMediaDeviceChoiceSelector DeviceChoice { get; }

    public IMediaDeviceInfo? SelectedDeviceInfo => DeviceChoice?.SelectedDevice;

    public object? VideoPreview
    {
        get => _videoPreview;
        set => SetProperty(ref _videoPreview, value);
    }
    
    public string? TextResult
    {
        get => _textResult;
        set
        {
            if (SetProperty(ref _textResult, value))
            {
                _navigateResultCommand?.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(HasResult));
            }
        }
    }
    /// <summary>
    /// Whitespace-only text counts as no result, which also keeps NavigateResultCommand disabled.
    /// </summary>
    public bool HasResult => !string.IsNullOrWhiteSpace(TextResult);
    
    public bool HasError
    {
        get => _hasError;
        private set => SetProperty(ref _hasError, value);
    }

    public bool SupportsVideo
    {
        get => _supportsVideo;
        private set => SetProperty(ref _supportsVideo, value);
    }
    
    public bool IsDetecting
    {
        get => _isDetecting;
        private set => SetProperty(ref _isDetecting, value);
    }

    /// <summary>
    /// An error takes priority. For example, with HasError false, IsDetecting true and
    /// SupportsVideo false, the overlay shows the video-not-supported text. A working video session
    /// shows no overlay. Every state method raises MessageOverlay because this value is computed.
    /// </summary>
    public string? MessageOverlay
        => HasError
            ? Resources.Search_BarcodeError
            : IsDetecting && !SupportsVideo
                ? Resources.Search_VideoNotSupported
                : null;
    
    #region Commands
    public ICommand ParseFileCommand => _parseFileCommand ??= CreateCommand(UserAction.StartDriverLicenseParseFile,
        ParseFile,
        showToast: true
    );
    
    public ICommand NavigateResultCommand => _navigateResultCommand ??= CreateCommand(UserAction.StartDriverLicenseNavigateResult,
        NavigateResult,
        CanNavigateResult,
        showToast: true
    );
    #endregion Commands

    #region Events

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        
        _entityData = p.Get<IEntityData>("EntityData");
        _callback = p.Get<Action<IEntityData>>("EntityCallback");
        _associatedIncidentKey = p.Get<ICadIncidentKey>("AssociatedIncidentKey");
        
        Title = GenerateTitle(_entityData);
        
        // The returned task is not awaited, so navigation completes while the camera starts.
        StartDetectingAsync(SelectedDeviceInfo);
    }

    public override void OnNavigatingFrom(IRegion region)
    {
        base.OnNavigatingFrom(region);
        _startVersion++;
        StopDetectingAsync();
    }

    #endregion
    
    #region Actions
    
    private async Task StartDetectingAsync(IMediaDeviceInfo mediaDeviceInfo)
    {
        // Stopping first removes the handlers added by an earlier start. Without it, each restart
        // after a device change would add a second set and handle every detection twice.
        var version = ++_startVersion;
        await StopDetectingAsync();
        if (version != _startVersion)
        {
            return;
        }

        // With no device selected, detection only stops and the state is reset. File parsing
        // remains available.
        if (mediaDeviceInfo != null)
        {
            _videoPreviewMonitor = _mediaCaptureService.CreateVideoPreviewMonitor();
            _videoPreviewMonitor.VideoPreviewSourceUpdated += VideoPreviewMonitorOnVideoPreviewSourceUpdated;
            
            _barcodeDetectionService.BarcodeDetected += BarcodeDetectionServiceOnBarcodeCaptured;
            _barcodeDetectionService.BarcodeError += BarcodeDetectionServiceOnBarcodeError;

            var initResult = await _barcodeDetectionService.StartDetectingAsync(SelectedDeviceInfo!, _videoPreviewMonitor);
            if (version != _startVersion)
            {
                return;
            }
            // The start-up result decides between the detecting state and the error state.
            await UpdateStateAsync(initResult);
        }
    }

    public async Task StopDetectingAsync()
    {
        if (_videoPreviewMonitor != null)
        {
            _videoPreviewMonitor.VideoPreviewSourceUpdated -= VideoPreviewMonitorOnVideoPreviewSourceUpdated;
        }
        
        if (_barcodeDetectionService != null)
        {
            _barcodeDetectionService.BarcodeDetected -= BarcodeDetectionServiceOnBarcodeCaptured;
            _barcodeDetectionService.BarcodeError -= BarcodeDetectionServiceOnBarcodeError;
            await _barcodeDetectionService.StopDetectingAsync();
        }
        
        // The state is cleared even when nothing was running, so HasError, IsDetecting,
        // SupportsVideo and TextResult are always reset after a stop.
        ResetState();
    }

    private void BarcodeDetectionServiceOnBarcodeCaptured(object? sender, IBarcodeResult e)
    {
        DispatchShowResult(e);
    }

    private void BarcodeDetectionServiceOnBarcodeError(object? sender, EventArgs e)
    {
        DispatchShowError();
    }
    
    private void VideoPreviewMonitorOnVideoPreviewSourceUpdated(object? sender, EventArgs e)
    {
        // The preview source comes from the monitor after it reports an update, so VideoPreview
        // stays null until the first update arrives.
        VideoPreview = _videoPreviewMonitor?.VideoPreviewSource;
    }

    private void DeviceChoiceOnOnSelectedDeviceChanged(object? sender, EventArgs e)
    {
        // Restarts detection on the newly selected device. The task is not awaited.
        StartDetectingAsync(SelectedDeviceInfo);
    }
    
    private void ParseFile()
    {
        var dialogOptions = new FileDialogOptions(Resources.Search_OpenBarcode)
        {
            RestoreDirectory = true,
            Filter = FileDialogOptions.BuildFilterItem(UtilResources.TextFilename, ".txt"),
        };

        // OnFileSelected receives the dialog's result and handles the rest.
        _uiContext.NativeDialogService.ShowFileDialog(dialogOptions, OnFileSelected);
    }

    private async void OnFileSelected(IFileDialogResult fileDialogResult)
    {
        // A null or empty file name leaves the view unchanged.
        if (!string.IsNullOrEmpty(fileDialogResult.FileName))
        {
            var result = await _barcodeDetectionService.DetectFromFileAsync(fileDialogResult.FileName);
            // A file read goes down the same result path as a camera detection.
            DispatchShowResult(result);
        }
    }
    
    private void DispatchShowResult(IBarcodeResult? result)
    {
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            ShowResult(result);
        });
    }
    
    private void ShowResult(IBarcodeResult? result)
    {
        TextResult = result?.Text;
        // Navigates right away without checking CanNavigateResult. The result step gets whatever
        // text was stored, including null when nothing was read.
        NavigateResult();
    }

    private void DispatchShowError()
    {
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            // The task from OnErrorAsync is not awaited inside the dispatched action.
            OnErrorAsync();
        });
    }

    private async Task UpdateStateAsync(IBarcodeInitializationResult result)
    {
        if (result.Success)
        {
            OnDetecting(result);
        }
        else
        {
            await OnErrorAsync();
        }
    }
    
    private async Task OnErrorAsync()
    {
        // The order matters. StopDetectingAsync ends in ResetState, which clears HasError, so the
        // error state must be set after the stop or it would be lost.
        await StopDetectingAsync();
        ShowErrorState();
    }
    
    private void OnDetecting(IBarcodeInitializationResult result)
    {
        // Entering the detecting state clears any earlier text, which also disables
        // NavigateResultCommand.
        TextResult = null;
        HasError = false;
        IsDetecting = true;
        SupportsVideo = result.SupportsVideo;
        RaisePropertyChanged(nameof(MessageOverlay));
    }
    
    private void ShowErrorState()
    {
        TextResult = null;
        HasError = true;
        IsDetecting = false;
        SupportsVideo = false;
        RaisePropertyChanged(nameof(MessageOverlay));
    }
    
    private void ResetState()
    {
        TextResult = null;
        HasError = false;
        IsDetecting = false;
        SupportsVideo = false;
        RaisePropertyChanged(nameof(MessageOverlay));
    }

    /// <summary>
    /// Enabled only when TextResult holds non-whitespace text.
    /// </summary>
    private bool CanNavigateResult()
        => HasResult;

    private void NavigateResult()
    {
        // Passes the raw text, not a parsed barcode. The result step parses it against the entity
        // data's MasterEntity.
        _uiContext.NavigateEntityScanResultDialog(_entityData!, _callback, _textResult, _associatedIncidentKey);
    }
    
    private static string GenerateTitle(IEntityData entityData)
        => entityData.MasterEntity != MasterEntity.Vehicle
            ? Resources.Search_ScanDriverLicense
            : Resources.Search_ScanVehicleDocument;
    #endregion
    
    public override async void Destroy()
    {
        // Stopping first removes the detection and preview handlers before the detection service
        // is disposed.
        await StopDetectingAsync();
        _barcodeDetectionService?.Dispose();
        if (DeviceChoice != null)
        {
            // The device-change handler is removed before the selector is disposed, so disposing
            // it cannot restart detection on a view model being destroyed.
            DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnOnSelectedDeviceChanged;
            DeviceChoice?.Dispose();
        }
    }
}

/*
 * Runs a live barcode scanner for an entity and sends any decoded text on to the barcode result
 * dialog. A device selector chooses the camera. Each selection change and each navigation to this
 * view restarts detection: any running detection is stopped, preview and detector events are
 * subscribed, and the detector starts. A version counter, bumped by every start and by navigating
 * away, lets an older start that is still awaiting see it has been superseded and return. Detector
 * results and errors are applied through the UI dispatcher. A barcode can also be read from a text
 * file chosen by the user.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Core.Media.Capture.Barcode;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

/// <summary>
/// View model that contains a local barcode scanner
/// </summary>
public class EntityBarcodeScanViewModel : 
	BaseWizardItemViewModel, 
	IEntityBarcodeScanViewModel
{
	private readonly ILogger<EntityBarcodeScanViewModel> _logger;
	private readonly IEvidenceMediaCaptureService _mediaCaptureService;
	private readonly IBarcodeDetectionService _barcodeDetectionService;
	private readonly IUiContext _uiContext;
	private ActionCommand? _parseFileCommand;
	private ActionCommand? _navigateResultCommand;
	private string? _textResult;
	private object? _videoPreview;
	private IVideoPreviewMonitor? _videoPreviewMonitor;
	/// <summary>
	/// Each start captures a new value and compares it after every await, returning if it no longer
	/// matches. For example, start A takes 1, then a device change starts B with 2, so A returns
	/// once its stop finishes.
	/// </summary>
	private int _startVersion;
	private bool _isDetecting;
	private bool _hasError;
	private bool _supportsVideo;
	private IEntityData? _entityData;
	private Action<IEntityData>? _callback;


	public EntityBarcodeScanViewModel(ILogger<EntityBarcodeScanViewModel> logger,
		IEvidenceMediaCaptureService mediaCaptureService, IMediaDeviceChoiceSelector mediaDeviceChoiceSelector,
		IBarcodeDetectionService barcodeDetectionService,
		IUiContext uiContext)
	{
		_logger = logger;
		_mediaCaptureService = mediaCaptureService;
		_barcodeDetectionService = barcodeDetectionService;
		_uiContext = uiContext;
		DeviceChoice = mediaDeviceChoiceSelector;
		// The handler is attached before Initialize, so any selection change raised during
		// initialisation already restarts detection.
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

	/// <summary>
	/// The resulting value from a successful barcode scan
	/// </summary>
	public string? TextResult
	{
		get => _textResult;
		set
		{
			// Dependent state is refreshed only when SetProperty reports an actual change of
			// value.
			if (SetProperty(ref _textResult, value))
			{
				_navigateResultCommand?.RaiseCanExecuteChanged();
				RaisePropertyChanged(nameof(HasResult));
			}
		}
	}

	/// <summary>
	/// Whether or not there's a result
	/// </summary>
	public bool HasResult => !string.IsNullOrWhiteSpace(TextResult);

	/// <summary>
	/// Whether or not there's an error trying to initialize or detect a barcode
	/// </summary>
	public bool HasError
	{
		get => _hasError;
		private set => SetProperty(ref _hasError, value);
	}

	/// <summary>
	/// Whether or not the barcode detector supports an input video stream
	/// </summary>
	public bool SupportsVideo
	{
		get => _supportsVideo;
		private set => SetProperty(ref _supportsVideo, value);
	}

	/// <summary>
	/// Whether or not we are detecting barcodes
	/// </summary>
	public bool IsDetecting
	{
		get => _isDetecting;
		private set => SetProperty(ref _isDetecting, value);
	}

	/// <summary>
	/// An error takes precedence over the unsupported-video notice. Because the overlay is
	/// computed, every state method raises its change explicitly.
	/// </summary>
	public string? MessageOverlay
	{
		get
		{
			if (HasError)
			{
				return Resources.Search_BarcodeError;
			}
			
			if (IsDetecting && !SupportsVideo)
			{
				return Resources.Search_VideoNotSupported;
			}

			return null;
		}
	}
	
	public ActionCommand ParseFileCommand => _parseFileCommand ??= new ActionCommand(ParseFile);

	/// <summary>
	/// Enabled only while TextResult holds non-blank text.
	/// </summary>
	public ActionCommand NavigateResultCommand => _navigateResultCommand ??= new ActionCommand(NavigateResult, CanNavigateResult);

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);
		
		_entityData = p.Get<IEntityData?>("EntityData");
		_callback = p.Get<Action<IEntityData>?>("EntityCallback");

		// EntityData must be supplied. Vehicle gets the vehicle-document title, and every other
		// master entity gets the driver-licence title.
		Title = GenerateTitle(_entityData!);
		
		// Detection starts with whichever device the selector currently holds.
		StartDetectingAsync(SelectedDeviceInfo);
	}

	public override void OnNavigatingFrom(IRegion region)
	{
		base.OnNavigatingFrom(region);
		// Bumping the version first makes any start still awaiting give up before it updates the
		// state flags.
		_startVersion++;
		StopDetectingAsync();
	}

	private async Task StartDetectingAsync(IMediaDeviceInfo? mediaDeviceInfo)
	{
		// Captures this start's version; if another start or a navigation away happens during the
		// awaited stop, this call returns.
		var version = ++_startVersion;
		await StopDetectingAsync();
		if (version != _startVersion)
		{
			return;
		}

		// With no selected device, detection stays stopped, in the reset state left by
		// StopDetectingAsync.
		if (mediaDeviceInfo != null)
		{
			_videoPreviewMonitor = _mediaCaptureService.CreateVideoPreviewMonitor();
			_videoPreviewMonitor.VideoPreviewSourceUpdated += VideoPreviewMonitorOnVideoPreviewSourceUpdated;
			// Handlers are added on every start; the awaited StopDetectingAsync above removes them
			// first, so a restart does not subscribe twice.
			_barcodeDetectionService.BarcodeDetected += BarcodeDetectionServiceOnBarcodeCaptured;
			_barcodeDetectionService.BarcodeError += BarcodeDetectionServiceOnBarcodeError;

			var result = await _barcodeDetectionService.StartDetectingAsync(SelectedDeviceInfo, _videoPreviewMonitor);
			// Checked again because starting the detector is awaited; a superseded start returns
			// without touching the state flags.
			if (version != _startVersion)
			{
				return;
			}
			await UpdateStateAsync(result);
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
		
		// Every stop clears the result and all flags, so the overlay stays blank until the next
		// start reports its outcome.
		ResetState();
	}
	
	private void BarcodeDetectionServiceOnBarcodeCaptured(object? sender, IBarcodeResult? e)
	{
		// Detector results and errors go through the dispatch service rather than being applied
		// directly from the event.
		DispatchShowResult(e);
	}
	
	private void BarcodeDetectionServiceOnBarcodeError(object? sender, EventArgs e)
	{
		DispatchShowError();
	}
	
	private void VideoPreviewMonitorOnVideoPreviewSourceUpdated(object? sender, EventArgs e)
	{
		// Reads the current source from the monitor on each update; the preview becomes null if
		// there is no monitor.
		VideoPreview = _videoPreviewMonitor?.VideoPreviewSource;
	}
	
	private void DeviceChoiceOnOnSelectedDeviceChanged(object? sender, EventArgs e)
	{
		StartDetectingAsync(SelectedDeviceInfo);
	}

	private void ParseFile()
	{
		// Only text files are offered in the dialog.
		var fileDialogOptions = new FileDialogOptions(Resources.Search_OpenBarcode)
		{
			RestoreDirectory = true,
			Filter = FileDialogOptions.BuildFilterItem(Infrastructure.Util.Properties.Resources.TextFilename, ".txt")
		};

		_uiContext.NativeDialogService.ShowFileDialog(fileDialogOptions, OnFileSelected);
	}
	
	private async void OnFileSelected(IFileDialogResult fileDialogResult)
	{
		// If user hasn't cancelled
		if (!string.IsNullOrEmpty(fileDialogResult!.FileName))
		{
			// The result from a file goes through the same dispatch path as a live scan.
			var result = await _barcodeDetectionService.DetectFromFileAsync(fileDialogResult.FileName);
			DispatchShowResult(result);
		}
	}

	private void DispatchShowResult(IBarcodeResult? result)
	{
		_uiContext.DispatchService.InvokeAsync(() => ShowResult(result));
	}

	private void ShowResult(IBarcodeResult? result)
	{
		// A null result clears TextResult, yet NavigateResult still runs and passes null text to
		// the result dialog.
		TextResult = result?.Text;
		// just navigate to the result. Leave the state here so user can resume scanning if necessary
		NavigateResult();
	}

	private void DispatchShowError()
	{
		_uiContext.DispatchService.InvokeAsync(() => { OnErrorAsync(); });
	}

	private async Task UpdateStateAsync(IBarcodeInitializationResult result)
	{
		// A failed start stops detection and shows the error state; a successful one switches to
		// detecting and records whether video is supported.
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
		// The stop resets every flag first and the error state is set afterwards, so the reset
		// does not wipe the error flags.
		await StopDetectingAsync();
		ShowErrorState();
	}

	private void OnDetecting(IBarcodeInitializationResult result)
	{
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

	private bool CanNavigateResult()
	{
		return HasResult;
	}
	
	private void NavigateResult()
	{
		// Opens the result dialog with the entity data, the callback and the current text; the
		// result view parses that text itself.
		_uiContext.NavigateEntityScanResultDialog(_entityData!, _callback!, _textResult);
	}

	private static string GenerateTitle(IEntityData entityData)
	{
		return entityData.MasterEntity == MasterEntity.Vehicle ? Resources.Search_ScanVehicleDocument : Resources.Search_ScanDriverLicense;
	}

	public override async void Destroy()
	{
		// Detection is stopped before the detector is disposed, and the selector's handler is
		// detached before the selector is disposed.
		await StopDetectingAsync();
		_barcodeDetectionService?.Dispose();

		if (DeviceChoice != null)
		{
			DeviceChoice.OnSelectedDeviceChanged -= DeviceChoiceOnOnSelectedDeviceChanged;
			DeviceChoice?.Dispose();	
		}
	}
}

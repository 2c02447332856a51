/*
 * Holds the application zoom factor, steps it up or down through a fixed list of factors, resets
 * it to 1, and exposes it as a percentage. Saved preferences are applied through the UI dispatcher
 * when they load. Every change of value, including the loaded one, is clamped to the list's range,
 * written back to the preferences service and logged.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Preferences.ViewModels.Scaling;

public class AppScaleViewModel : BaseLoggingViewModel
{
	private ActionCommandBase _zoomOutCommand;
	private ActionCommandBase _zoomInCommand;
	private ActionCommandBase _resetZoomCommand;
	private double _scale;
	private readonly IUiDispatchService _uiDispatchService;
	private readonly IUserPreferencesService _userPreferencesService;

	public AppScaleViewModel(
		ILogger<AppScaleViewModel> logger,
		IUiContext uiContext,
		IUserPreferencesService userPreferencesService)
		: base(logger, uiContext)
	{
		_uiDispatchService = uiContext.DispatchService;
		_userPreferencesService = userPreferencesService;
		ScaleFactors = [0.67, 0.75, 1.0, 1.1, 1.25, 1.5];

		_userPreferencesService.UserPreferencesLoaded += UserPreferencesOnUserPreferencesLoaded;
	}

	private void UserPreferencesOnUserPreferencesLoaded(object sender, IPreferences preferences)
	{
		// The dispatched assignment is not awaited, so the scale is set whenever the dispatcher
		// runs it, not before this handler returns.
		_ = _uiDispatchService.InvokeAsync(() => Scale = preferences.ApplicationScale);
	}

	/// <summary>
	/// list of possible scale factors to apply
	/// </summary>
	public List<double> ScaleFactors { get; }

	/// <summary>
	/// scale factor currently applied
	/// scales between 0.67 (67%) and 1.5 (150%)
	/// </summary>
	public double Scale
	{
		get => _scale;
		private set
		{
			// Clamping only bounds the value: 2.0 becomes 1.5, but 0.8 stays 0.8, and because 0.8
			// is not in the list the next zoom step then yields 1.
			var scale = AppScaleExtensions.CoerceScale(ScaleFactors, value);
			// _scale starts at 0 and every clamped value is at least 0.67, so the first loaded
			// value always counts as a change and is written back to preferences.
			if (SetProperty(ref _scale, scale))
			{
				RaisePropertyChanged(nameof(ScalePercentage));
				_userPreferencesService.UpdateApplicationScale(_scale);
				_logger.LogInformation("App scale set to {scale}", _scale);
			}
		}
	}

	/// <summary>
	/// Rounds to a whole percent: 0.67 shows as 67% and 1.1 as 110%.
	/// </summary>
	public string ScalePercentage => $"{Scale * 100:0}%";

	public ICommand ZoomOutCommand => _zoomOutCommand ??= CreateCommand(UserAction.ZoomOut, ZoomOut);
	public ICommand ZoomInCommand => _zoomInCommand ??= CreateCommand(UserAction.ZoomIn, ZoomIn);
	public ICommand ResetZoomCommand => _resetZoomCommand ??= CreateCommand(UserAction.ResetZoom, Reset);

	private void ZoomIn()
	{
		Scale = GetNextScale(1);
	}

	private void ZoomOut()
	{
		Scale = GetNextScale(-1);
	}

	private void Reset()
	{
		Scale = 1.0;
	}

	private double GetNextScale(int indexChange)
	{
		return AppScaleExtensions.GetNextScale(ScaleFactors, Scale, indexChange);
	}
}

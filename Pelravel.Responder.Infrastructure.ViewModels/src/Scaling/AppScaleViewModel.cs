/*
 * Holds the application zoom level, limited to six preset factors, and exposes zoom in, zoom out
 * and reset as lazily created commands. Every assignment to Scale is clamped into the preset
 * range. When the stored value actually changes, the percentage text and ScaleUpdated are raised.
 * Zoom in and zoom out only act while IsEnabled is true, and each moves one preset.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Scaling;

public class AppScaleViewModel : ViewModelBase
{
    private double _scale;
    private bool _isEnabled;
    private ActionCommand _zoomOutCommand;
    private ActionCommand _zoomInCommand;
    private ActionCommand _resetZoomCommand;
    
    public event EventHandler ScaleUpdated; 
    
    public AppScaleViewModel()
    {
        ScaleFactors = new List<double> { 0.67, 0.75, 1.0, 1.1, 1.25, 1.5 };
        // Goes through the Scale setter, so _scale moves from its default 0 to 1.0 with change
        // notifications.
        Reset();
    }

    public List<double> ScaleFactors { get; }

    public double Scale
    {
        get => _scale;
        set
        {
            // A value such as 2.0 is stored as 1.5, and the extra notifications follow only when
            // SetProperty reports a change.
            if (SetProperty(ref _scale, AppScaleExtensions.CoerceScale(ScaleFactors, value)))
            {
                RaisePropertyChanged(nameof(ScalePercentage));
                ScaleUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    /// <summary>
    /// Rounded to whole percent, so 0.67 shows as "67%".
    /// </summary>
    public string ScalePercentage => $"{Scale * 100:0}%";

    public ActionCommand ZoomOutCommand =>
        _zoomOutCommand ??= new ActionCommand(ZoomOut);

    public ActionCommand ZoomInCommand =>
        _zoomInCommand ??= new ActionCommand(ZoomIn);

    public ActionCommand ResetZoomCommand =>
        _resetZoomCommand ??= new ActionCommand(Reset);

    public void ZoomIn()
    {
        if (IsEnabled)
        {
            // If Scale lies inside the range but is not a preset, for example 0.9, GetNextScale
            // returns 1, so the zoom jumps to 100%.
            Scale = GetNextScale(1);
        }
    }

    public void ZoomOut()
    {
        if (IsEnabled)
        {
            Scale = GetNextScale(-1);
        }
    }

    /// <summary>
    /// Unlike ZoomIn and ZoomOut, this ignores IsEnabled.
    /// </summary>
    public void Reset() => Scale = 1d;

    private double GetNextScale(int indexChange) =>
        AppScaleExtensions.GetNextScale(ScaleFactors, Scale, indexChange);
}

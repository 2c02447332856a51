/*
 * Slider that mirrors a MediaPlaybackInfo in both directions: the info's Duration sets Maximum and
 * its Position sets Value. User changes to Value are written back as a new info with an updated
 * Position. Both directions pause while the thumb is being dragged. When the drag ends, the
 * dropped value is pushed once and DragComplete is raised.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.Views.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class PlaybackSlider : Slider
{
    /// <summary>
    /// PART_SliderThumb from the template; while it is null, IsDragging reports false and no update
    /// is skipped.
    /// </summary>
    private Thumb? _sliderThumb;
    
    public static readonly DependencyProperty PlaybackInfoProperty =
        DependencyProperty.Register(
            nameof(PlaybackInfo),
            typeof(MediaPlaybackInfo),
            typeof(PlaybackSlider),
            new PropertyMetadata(MediaPlaybackInfo.Default, OnPlaybackInfoChanged));

    public MediaPlaybackInfo PlaybackInfo
    {
        get => (MediaPlaybackInfo)GetValue(PlaybackInfoProperty);
        set => SetValue(PlaybackInfoProperty, value);
    }

    /// <summary>
    /// Raised when a thumb drag ends, with the playback info at the dropped position.
    /// </summary>
    public event EventHandler<MediaPlaybackInfo>? DragComplete;

    static PlaybackSlider()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackSlider), new FrameworkPropertyMetadata(typeof(PlaybackSlider)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _sliderThumb = GetTemplateChild("PART_SliderThumb") as Thumb;

        if (_sliderThumb is not null)
        {
            _sliderThumb.DragCompleted += SliderThumbOnDragCompleted;
        }

        // Re-syncs Maximum and Value with the current info now that the template, and the thumb
        // used for drag checks, is in place.
        UpdateFromPlaybackInfo();
    }

    protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);
        
        // Only presses on the track outside the thumb are forwarded, and only when move-to-point
        // is on.
        if (IsMoveToPointEnabled is false || _sliderThumb is null || _sliderThumb.IsMouseOver)
        {
            return;
        }

        // Brings the thumb's layout up to date before it receives the forwarded press.
        _sliderThumb.UpdateLayout();

        // forward mouse click to the thumb, so we get left mouse button down as on non-read only slider
        _sliderThumb.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(
            e.MouseDevice,
            e.Timestamp,
            System.Windows.Input.MouseButton.Left)
        {
            RoutedEvent = MouseLeftButtonDownEvent,
            Source = _sliderThumb
        });
    }
    
    /// <summary>
    /// If the thumb no longer reports dragging, the dropped Value is written into PlaybackInfo
    /// first, so listeners receive the info with the new position.
    /// </summary>
    private void SliderThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
    {
        UpdatePositionFromValue();
        DragComplete?.Invoke(this, PlaybackInfo);
    }

    protected override void OnValueChanged(double oldValue, double newValue)
    {
        base.OnValueChanged(oldValue, newValue);
        
        UpdatePositionFromValue();
    }
    
    private static void OnPlaybackInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PlaybackSlider slider)
        {
            slider.UpdateFromPlaybackInfo();
        }
    }
    
    private void UpdateFromPlaybackInfo()
    {
        TimeSpan duration = PlaybackInfo.Duration;
        TimeSpan position = PlaybackInfo.Position;
        
        UpdateMaxFromDuration(duration);
        UpdateValueFromPosition(position);
    }
    
    private void UpdateMaxFromDuration(TimeSpan duration)
    {
        if (duration == TimeSpan.Zero)
        {
            // A zero duration leaves the slider disabled, with Maximum 1 so the range is not
            // empty.
            Maximum = 1;
            IsEnabled = false;
            return;
        }

        Maximum = TimespanToMillisecondConverter.TimespanToMilliseconds(duration);
        IsEnabled = true;
    }

    private void UpdateValueFromPosition(TimeSpan position)
    {
        // Incoming playback positions are ignored mid-drag, so the thumb stays under the user's
        // pointer.
        if (IsDragging() is true)
        {
            return;
        }

        Value = TimespanToMillisecondConverter.TimespanToMilliseconds(position);
    }
    
    private void UpdatePositionFromValue()
    {
        if (IsDragging() is true)
        {
            return;
        }

        TimeSpan position = TimespanToMillisecondConverter.MillisecondsToTimespan(Value);

        // Setting PlaybackInfo re-enters UpdateFromPlaybackInfo through OnPlaybackInfoChanged,
        // which writes Value back from the new position.
        PlaybackInfo = PlaybackInfo.UpdatePosition(position);
    }

    private bool IsDragging()
    {
        return _sliderThumb is not null && _sliderThumb.IsDragging is true;
    }
}

/*
 * Lays out a header above a content element and slides the header out of view while an attached
 * ScrollViewer scrolls down, then back in when it scrolls up. Scroll events from that ScrollViewer
 * set IsHeaderShown, and its change callback animates HeaderOffset between 0 and minus the
 * header's desired height. Because HeaderOffset affects measure and arrange, each animation step
 * moves the header and resizes the content. The scroll handler and the animation share the
 * _isAnimating and _disableAutoHide flags and the last seen vertical offset. Header and Content
 * are kept as visual children in a private collection rather than in Panel's Children.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A panel that holds a header, a content area and a <see cref="ScrollViewer"/> displaying the contents.
/// </summary>
[ContentProperty(nameof(Content))]
public class AutoHideHeaderPanel : Panel
{
    /// <summary>
    /// Header and Content share the OnChildChanged callback, so replacing either one clears and
    /// re-adds both visual children.
    /// </summary>
    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(
            nameof(Header),
            typeof(UIElement),
            typeof(AutoHideHeaderPanel),
            new FrameworkPropertyMetadata(null, OnChildChanged));

    public static readonly DependencyProperty ContentProperty =
        DependencyProperty.Register(
            nameof(Content),
            typeof(UIElement),
            typeof(AutoHideHeaderPanel),
            new FrameworkPropertyMetadata(null, OnChildChanged));

    /// <summary>
    /// The ScrollViewer is only observed and is not added as a child; when this property changes,
    /// the ScrollChanged handler moves from the old instance to the new one.
    /// </summary>
    public static readonly DependencyProperty ScrollViewerProperty =
        DependencyProperty.Register(
            nameof(ScrollViewer),
            typeof(ScrollViewer),
            typeof(AutoHideHeaderPanel),
            new PropertyMetadata(null, OnScrollViewerChanged));

    /// <summary>
    /// Animated between 0 and minus the header height; the measure and arrange flags make every
    /// animated value trigger a new layout pass, which moves the header and resizes the content.
    /// </summary>
    public static readonly DependencyProperty HeaderOffsetProperty =
        DependencyProperty.Register(
            nameof(HeaderOffset),
            typeof(double),
            typeof(AutoHideHeaderPanel),
            new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// Default true. Any change, on or off, resets IsHeaderShown to true through
    /// OnIsAutoHideEnabledChanged.
    /// </summary>
    public static readonly DependencyProperty IsAutoHideEnabledProperty =
        DependencyProperty.Register(
            nameof(IsAutoHideEnabled),
            typeof(bool),
            typeof(AutoHideHeaderPanel),
            new PropertyMetadata(true, OnIsAutoHideEnabledChanged));

    /// <summary>
    /// Default true, which matches HeaderOffset's default of 0; each change starts the slide
    /// animation in OnIsHeaderShownChanged.
    /// </summary>
    public static readonly DependencyProperty IsHeaderShownProperty =
        DependencyProperty.Register(
            nameof(IsHeaderShown),
            typeof(bool),
            typeof(AutoHideHeaderPanel),
            new PropertyMetadata(true, OnIsHeaderShownChanged));
	public UIElement Header
    {
        get { return (UIElement)GetValue(HeaderProperty); }
        set { SetValue(HeaderProperty, value); }
    }

    public UIElement Content
    {
        get { return (UIElement)GetValue(ContentProperty); }
        set { SetValue(ContentProperty, value); }
    }


    public ScrollViewer ScrollViewer
    {
        get { return (ScrollViewer)GetValue(ScrollViewerProperty); }
        set { SetValue(ScrollViewerProperty, value); }
    }

	/// <summary>
	/// The offset of the header.
	/// </summary>
	public double HeaderOffset
	{
		get { return (double)GetValue(HeaderOffsetProperty); }
		set { SetValue(HeaderOffsetProperty, value); }
	}

	/// <summary>
	/// Allows to enable or disable the auto hide functionality.
	/// </summary>
	public bool IsAutoHideEnabled
	{
		get { return (bool)GetValue(IsAutoHideEnabledProperty); }
		set { SetValue(IsAutoHideEnabledProperty, value); }
	}

	public bool IsHeaderShown
	{
		get { return (bool)GetValue(IsHeaderShownProperty); }
		set { SetValue(IsHeaderShownProperty, value); }
	}

	/// <summary>
	/// Holds Header and then Content; VisualChildrenCount and GetVisualChild read from it, so only
	/// these two elements are rendered as children.
	/// </summary>
	private readonly VisualCollection _visualCollection;
	/// <summary>
	/// Vertical offset seen at the previous ScrollChanged event; the scroll handler compares
	/// against it to ignore moves smaller than the system drag threshold.
	/// </summary>
	private double _scrollOffset;
	/// <summary>
	/// Set through DisableAutoHide and EnableAutoHide; unlike IsAutoHideEnabled, toggling it leaves
	/// IsHeaderShown as it is.
	/// </summary>
	private bool _disableAutoHide;
	/// <summary>
	/// True from the start of a slide animation until it completes; scroll changes raised in
	/// between are ignored, so they do not toggle IsHeaderShown mid-slide.
	/// </summary>
	private bool _isAnimating;

	protected override int VisualChildrenCount => _visualCollection.Count;

	public AutoHideHeaderPanel()
	{
		_visualCollection = new VisualCollection(this);
		// Clipping keeps the header from drawing above the panel while HeaderOffset is negative.
		ClipToBounds = true;
	}

    protected override Size MeasureOverride(Size availableSize)
    {
        // With an empty or infinite constraint the children are not measured here; the base call
        // returns a zero desired size either way, so the panel takes the size its parent arranges.
        if (IsValidSize(availableSize))
        {
            // Our desired size is bounded by our children size, so measure the header first
            Header?.Measure(availableSize);

            // Pass updated constraint to content: we reserve space at the top for the header
            double availableHeightForContent = Header is not null ? Math.Max(0, availableSize.Height - (Header.DesiredSize.Height + HeaderOffset)) : availableSize.Height;
            // Example: with 300 available, a 40-high header and HeaderOffset 0, the content gets
            // 260; at HeaderOffset -40 it gets 300. Math.Max prevents a negative height when the
            // header is taller than the space.
            Content?.Measure(new Size(availableSize.Width, availableHeightForContent));
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Header element should take as much of the width as possible, and not exceed its desired height by much more than the content
        double maxHeaderHeight = Header is not null ? Header.DesiredSize.Height : 0D;
		// The header keeps its desired height and is shifted by HeaderOffset, so at offset -h it
		// sits entirely above the top edge and is clipped.
		Header?.Arrange(new Rect(0, HeaderOffset, finalSize.Width, maxHeaderHeight));

        // Content element should take remaining height after leaving the necessary space for the header
        double headerDisplayHeight = Header is not null ? Math.Max(0, Math.Min(finalSize.Height, maxHeaderHeight + HeaderOffset)) : 0;
        // Example: a final height of 300, a 40-high header and HeaderOffset -20 mid-slide give
        // headerDisplayHeight 20, so the content is placed at y=20 with height 280, or with its
        // own desired height if that is larger.
        double availableHeightForContent = Math.Max(Content?.DesiredSize.Height ?? 0D, finalSize.Height - headerDisplayHeight);
		Content?.Arrange(new Rect(0, headerDisplayHeight, finalSize.Width, availableHeightForContent));

        return base.ArrangeOverride(finalSize);
    }

	private static void OnScrollViewerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is AutoHideHeaderPanel control)
		{
			control.OnScrollViewerChanged((ScrollViewer)e.OldValue, (ScrollViewer)e.NewValue);
		}
	}

	private void OnScrollViewerChanged(ScrollViewer oldValue, ScrollViewer newValue)
	{
		if (oldValue != null)
		{
			// Unsubscribing keeps a replaced viewer from driving this panel.
			oldValue.ScrollChanged -= OnScrollChanged;
		}

		if (newValue != null)
		{
			newValue.ScrollChanged += OnScrollChanged;
		}
	}

	private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		// Only scroll moves with an unchanged extent count, so content growing or shrinking does
		// not toggle the header; the offset must also have moved more than the system minimum drag
		// distance since the previous event.
		if (e.ExtentHeightChange == 0 && 
			!_disableAutoHide && 
			!_isAnimating && 
			IsAutoHideEnabled &&
			Math.Abs(ScrollViewer.VerticalOffset - _scrollOffset) > SystemParameters.MinimumVerticalDragDistance) 
		{
			// Example: extent 500, header 40 and viewport 470 give 460 <= 470, so the header stays
			// shown because the content minus the header already fits.
			if ((ScrollViewer.ExtentHeight - (Header?.DesiredSize.Height ?? 0D)) <= ScrollViewer.ViewportHeight)
			{
				// There is not enough data to show an auto hide behavior
				IsHeaderShown = true;
			}
			else if (e.VerticalChange > 0)
			{
				// Scrolling down, hide header
				IsHeaderShown = false;
			}
			else if (e.VerticalChange < 0)
			{
				// Scrolling up, show header
				IsHeaderShown = true;
			}
		}

		// Updated on every event, including ignored ones, so the threshold is measured from the
		// latest position rather than from the last toggle.
		_scrollOffset = ScrollViewer.VerticalOffset;
	}

	private static void OnIsAutoHideEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is AutoHideHeaderPanel control)
		{
			// Setting true when the value is already true raises no change callback, so no
			// animation starts in that case.
			control.IsHeaderShown = true;
		}
	}

	private static void OnIsHeaderShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is AutoHideHeaderPanel control)
		{
			control.OnIsHeaderShownChanged();
		}
	}

	private void OnIsHeaderShownChanged()
	{
		// Without a header there is nothing to slide, and HeaderOffset stays unchanged.
		if (Header is not null)
		{
			_isAnimating = true;

			// HeaderOffset must stop at the definitive position that comes without any animation
			double to = IsHeaderShown ?  0 : -Header.DesiredSize.Height;

			var duration = new Duration(TimeSpan.FromSeconds(0.15));
			// With only a To value, the animation starts from the current animated HeaderOffset,
			// so a reversal mid-slide continues from where the header is; by default it holds the
			// final value after completing.
			var animation = new DoubleAnimation(to, duration);

			animation.Completed += (sender, args) =>
			{
				_isAnimating = false;

				// no visible scrollbar, show header anyway
				if (ScrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible)
				{
					// This re-enters OnIsHeaderShownChanged and slides a hidden header back to
					// offset 0.
					IsHeaderShown = true;
				}
			};

			BeginAnimation(HeaderOffsetProperty, animation);
		}
	}

	private bool IsValidSize(Size size)
	{
		// False for Size.Empty or any infinite dimension, the cases in which MeasureOverride skips
		// measuring the children.
		if (size.IsEmpty)
		{
			return false;
		}

		if (double.IsInfinity(size.Width) || double.IsInfinity(size.Height))
		{
			return false;
		}

		return true;
	}

	protected override Visual GetVisualChild(int index)
	{
		return _visualCollection[index];
	}

	/// <summary>
	/// Lets code in the same assembly pause scroll-driven hiding without touching IsHeaderShown or
	/// IsAutoHideEnabled; EnableAutoHide resumes it.
	/// </summary>
	internal void DisableAutoHide()
	{
		_disableAutoHide = true;
	}

	internal void EnableAutoHide()
	{
		_disableAutoHide = false;
	}

	private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is AutoHideHeaderPanel control)
		{
			control.OnChildChanged();
		}
	}

	private void OnChildChanged()
	{
		_visualCollection.Clear();

		if (Header is not null)
		{
			_visualCollection.Add(Header);
            // Measuring with infinite space gives the header a DesiredSize right away, which the
            // scroll handler and the slide target read, possibly before a layout pass has run.
            Header.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }


        if (Content is not null)
        {
            _visualCollection.Add(Content);
        }

		InvalidateVisual();
	}
}

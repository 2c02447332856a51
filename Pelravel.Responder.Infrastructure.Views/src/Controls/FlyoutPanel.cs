/*
 * Hosts at most one FlyoutControl as its only visual child and positions it next to an anchor
 * element. The most recently constructed panel is published as Default, which FlyoutControl uses
 * to open and close flyouts. While a flyout is open, the panel turns visible with a transparent,
 * hit-testable background, so a press outside the flyout closes it. It also closes when the flyout
 * raises CloseClicked, or when the anchor unloads or becomes invisible. Layout measures the flyout
 * with the full available size, places it by its alignments relative to the placement target, then
 * pushes it back inside a margin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
  public class FlyoutPanel : Panel
  {
    private FrameworkElement _attachedElement;
    private FrameworkElement _placementTarget;
    private FlyoutControl _flyout;
    /// <summary>
    /// Minimum gap, in device-independent units, kept between the flyout and each panel edge.
    /// </summary>
    private const double CoercionMargin = 12;

    public static FlyoutPanel Default { get; private set; }

    /// <summary>
    /// Both must be set for the panel to have a child; Close clears them together.
    /// </summary>
    private bool HasFlyout => _flyout != null && _attachedElement != null;

    protected override int VisualChildrenCount => HasFlyout ? 1 : 0;

    public FlyoutPanel()
    {
      // Each new panel replaces the static Default, so only the last one constructed receives
      // opens.
      Default = this;
      Visibility = Visibility.Collapsed;
      // A Transparent brush, unlike no brush, makes the whole panel hit-testable, which the
      // outside-click close depends on.
      Background = Brushes.Transparent;
    }

    internal void Open(FrameworkElement attachedElement, FrameworkElement placementTarget, FlyoutControl flyoutControl)
    {
      // Opening again for the same anchor does nothing, even with a different flyout; a different
      // anchor first closes the current one.
      if (!Equals(_attachedElement, attachedElement))
      {
        Close();
        _attachedElement = attachedElement;
        _placementTarget = placementTarget;
        _flyout = flyoutControl;
        // The flyout takes the anchor's DataContext at open time only.
        _flyout.DataContext = _attachedElement.DataContext;
        _flyout.CloseClicked += FlyoutOnCloseClicked;
        _attachedElement.Unloaded += FlyoutOnUnloaded;
        _attachedElement.IsVisibleChanged += FlyoutOnIsVisibleChanged;
        AddVisualChild(_flyout);
        _flyout.IsOpen = true;
        RefreshLayout();
        Visibility = Visibility.Visible;
      }
    }

    public void Close()
    {
      if (HasFlyout)
      {
        // Fields are cleared before IsOpen is set to false, because that change calls back into
        // Close through FlyoutControl; with HasFlyout already false, the nested call returns at
        // once.
        var flyout = _flyout;
        flyout.CloseClicked -= FlyoutOnCloseClicked;
        _attachedElement.Unloaded -= FlyoutOnUnloaded;
        _attachedElement.IsVisibleChanged -= FlyoutOnIsVisibleChanged;
        RemoveVisualChild(_flyout);
        _attachedElement = null;
        _placementTarget = null;
        _flyout = null;
        flyout.IsOpen = false;
        RefreshLayout();
        Visibility = Visibility.Collapsed;
      }
    }

    public void CloseWithHitTest(MouseButtonEventArgs e)
    {
      if (HasFlyout)
      {
        var source = e.OriginalSource as DependencyObject;
        // A press inside the flyout's own visual tree keeps it open and leaves the event
        // unhandled.
        var isClickOnParent = source.FindVisualParent<FlyoutControl>(Default) != null;
        if (!isClickOnParent)
        {
          Default.Close();
          e.Handled = true;
        }
      }
    }

    protected override Size MeasureOverride(Size constraint)
    {
      if (HasFlyout)
      {
        // The flyout is measured with the full constraint so its DesiredSize is ready for
        // positioning in ArrangeOverride.
        _flyout.Measure(constraint);
      }

      return base.MeasureOverride(constraint);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      if (HasFlyout)
      {
        var position = CalculatePosition(finalSize);
        _flyout.Arrange(position);
      }

      return base.ArrangeOverride(finalSize);
    }

    private Rect CalculatePosition(Size constraint)
    {
      var desiredPosition = CalculateDesiredPosition();

      return CoerceDesiredPosition(constraint, desiredPosition);
    }

    private Rect CoerceDesiredPosition(Size constraint, Rect desiredPosition)
    {
      // Example: with width 800, X 700 and flyout width 200, Right is 900, so X moves by 100 + 12
      // to 588, leaving 12 free. The left check runs after this, so a flyout wider than the panel
      // is pinned at X 12 and overflows on the right. The vertical checks work the same way.
      if(desiredPosition.Right + CoercionMargin > constraint.Width)
      {
        var delta = desiredPosition.Right - constraint.Width;
        desiredPosition.X -= delta + CoercionMargin;
      }

      if(desiredPosition.Left - CoercionMargin < 0)
      {
        desiredPosition.X = CoercionMargin;
      }

      if(desiredPosition.Bottom + CoercionMargin > constraint.Height)
      {
        var delta = desiredPosition.Bottom - constraint.Height;
        desiredPosition.Y -= delta + CoercionMargin;
      }

      if(desiredPosition.Top - CoercionMargin < 0)
      {
        desiredPosition.Y = CoercionMargin;
      }

      return desiredPosition;
    }

    private Rect CalculateDesiredPosition()
    {
      var thisBounds = this.GetScreenBounds();
      // The placement target is used unless it is hidden or a MenuItem; in those cases the
      // anchor's bounds are used.
      var placementBounds = ((_placementTarget.IsVisible && _placementTarget is not MenuItem) ? _placementTarget : _attachedElement).GetScreenBounds();

      // Subtracting the panel's origin puts the anchor in panel coordinates; negative offsets are
      // clamped to 0.
      var bounds = placementBounds with
      {
        X = Math.Max(0, placementBounds.X - thisBounds.X),
        Y = Math.Max(0, placementBounds.Y - thisBounds.Y)
      };

      var width = _flyout.DesiredSize.Width;
      var height = _flyout.DesiredSize.Height;
      double x, y;

      // Horizontal placement
      switch (_flyout.HorizontalAlignment)
      {
        // Left grows leftwards, aligning the flyout's right edge with the anchor's right edge;
        // Right starts at the anchor's right edge; Center and Stretch both center on the anchor.
        // Example: with anchor X 100, width 40 and flyout width 200, Left gives x -60, which
        // coercion moves to 12.
        case HorizontalAlignment.Left:
          x = bounds.Right - width;
          break;
        case HorizontalAlignment.Right:
          x = bounds.Right;
          break;
        case HorizontalAlignment.Center:
          x = bounds.Left + (bounds.Width / 2) - (width / 2);
          break;
        case HorizontalAlignment.Stretch:
          x = bounds.Left + (bounds.Width / 2) - (width / 2);
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }

      // Vertical placement
      switch (_flyout.VerticalAlignment)
      {
        // Top puts the flyout above the anchor and Bottom just below it, while Center and Stretch
        // center it vertically.
        case VerticalAlignment.Top:
          y = bounds.Top - height;
          break;
        case VerticalAlignment.Bottom:
          y = bounds.Bottom;
          break;
        case VerticalAlignment.Center:
          y = bounds.Top + (bounds.Height / 2) - (height / 2);
          break;
        case VerticalAlignment.Stretch:
          y = bounds.Top + (bounds.Height / 2) - (height / 2);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return new Rect(x, y, width, height);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      CloseWithHitTest(e);
    }

    protected override Visual GetVisualChild(int index)
    {
      // Any index returns the flyout, matching a VisualChildrenCount of at most one.
      if (_flyout == null)
      {
        throw new ArgumentOutOfRangeException();
      }

      return _flyout;
    }

    private void RefreshLayout()
    {
      InvalidateMeasure();
      InvalidateArrange();
      InvalidateVisual();
    }

    private void FlyoutOnCloseClicked(object sender, EventArgs e)
    {
      Close();
    }

    private void FlyoutOnUnloaded(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void FlyoutOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Only the anchor's change to hidden closes the flyout.
      if (sender is FrameworkElement element && element.IsVisible is false)
      {
        Close();
      }
    }
  }
}

/*
 * Lays dialog buttons out in one row against the right edge, grouped by MessageButtonStyle instead
 * of by child order. Measure gives each child unlimited space, sums the widths and keeps the
 * tallest height. Arrange moves leftward from the right edge: Action buttons first, then
 * Secondary, then Primary, each group taken in reverse. As a result Primary buttons sit leftmost
 * and each group keeps its child order from left to right. Tab indexes count down as the buttons
 * are placed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DialogControlButtonPanel : Panel
{
    /// <summary>
    /// The attached style defaults to Secondary, and changing it re-arranges the parent panel.
    /// </summary>
    public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.RegisterAttached(
        "ButtonStyle",
        typeof(MessageButtonStyle),
        typeof(DialogControlButtonPanel),
        new FrameworkPropertyMetadata(
            MessageButtonStyle.Secondary,
            FrameworkPropertyMetadataOptions.AffectsParentArrange
        )
    );

    public static void SetButtonStyle(UIElement element, MessageButtonStyle value)
    {
        element.SetValue(ButtonStyleProperty, value);
    }

    public static MessageButtonStyle GetButtonStyle(UIElement element)
    {
        return (MessageButtonStyle)element.GetValue(ButtonStyleProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        double x = 0;
        double y = 0;
        var unconstrainedSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        foreach (UIElement child in Children)
        {
            child.Measure(unconstrainedSize);
            x += child.DesiredSize.Width;
            y = Math.Max(y, child.DesiredSize.Height);
        }

        return new Size(x, y);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // A lookup returns an empty sequence for a missing key, so styles with no buttons are
        // simply skipped.
        var lookup = Children.OfType<UIElement>().ToLookup(GetContainedButtonStyle, x => x);

        var xPos = finalSize.Width;
        var tabIndex = lookup.Count - 1;

        foreach (var button in lookup[MessageButtonStyle.Action].Reverse())
        {
            ArrangeButton(button, ref xPos, ref tabIndex);
        }

        foreach (var button in lookup[MessageButtonStyle.Secondary].Reverse())
        {
            ArrangeButton(button, ref xPos, ref tabIndex);
        }

        foreach (var button in lookup[MessageButtonStyle.Primary].Reverse())
        {
            ArrangeButton(button, ref xPos, ref tabIndex);
        }

        return base.ArrangeOverride(finalSize);
    }

    private static void ArrangeButton(UIElement button, ref double xPos, ref int tabIndex)
    {
        KeyboardNavigation.SetTabIndex(button, tabIndex--);
        // xPos moves left by the button's width before the button is arranged. In a 600-wide
        // panel, buttons 100 and 80 wide land at x 500 and 420.
        xPos -= button.DesiredSize.Width;

        button.Arrange(new Rect(xPos, 0, button.DesiredSize.Width, button.DesiredSize.Height));
    }

    /// <summary>
    /// The style is read from the element if it is a Button. Otherwise it comes from the first
    /// Button in its visual tree, or from the element itself when there is none.
    /// </summary>
    private static MessageButtonStyle GetContainedButtonStyle(UIElement element)
    {
        var innerButton = element as Button ?? UIHelper.FindVisualChild<Button>(element);

        if (innerButton is null)
        {
            return GetButtonStyle(element);
        }

        return GetButtonStyle(innerButton);
    }
}

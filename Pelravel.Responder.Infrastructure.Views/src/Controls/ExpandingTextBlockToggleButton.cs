/*
 * Toggle over a text that decides on each measure whether the text is wider than the available
 * width. Only then does it show its icon and accept clicks. OnApplyTemplate looks up template
 * parts named TextBlock and SvgIcon, which the template must define before any measure with a
 * non-null IsChecked. Losing focus always unchecks it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ExpandingTextBlockToggleButton : ToggleButton
{
    private TextBlock _textBlock = null!;
    private SvgIcon? _svgIcon;

    static ExpandingTextBlockToggleButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(ExpandingTextBlockToggleButton),
            new FrameworkPropertyMetadata(typeof(ExpandingTextBlockToggleButton))
        );
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _textBlock = (Template.FindName(nameof(TextBlock), this) as TextBlock)!;
        _svgIcon = Template.FindName(nameof(SvgIcon), this) as SvgIcon;
    }

    protected override Size MeasureOverride(Size constraint)
    {
        if (IsChecked is null)
        {
            return base.MeasureOverride(constraint);
        }

        // Measuring with unlimited size gives the text's full, unwrapped width for the comparisons
        // below.
        _textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

        // With unlimited width nothing gets cut off, so the icon is hidden and the toggle
        // disabled.
        if (double.IsPositiveInfinity(constraint.Width))
        {
            _svgIcon!.Visibility = Visibility.Collapsed;
            IsEnabled = false;
            return base.MeasureOverride(constraint);
        }

        _svgIcon!.Visibility = Visibility.Visible;
        IsEnabled = true;

        if ((bool)IsChecked)
        {
            // An expanded toggle unchecks itself once the text fits, for example 300 available
            // against a text width of 250.
            if (constraint.Width > _textBlock.DesiredSize.Width)
            {
                IsChecked = false;
                _svgIcon.Visibility = Visibility.Collapsed;
                IsEnabled = false;
            }
        }
        else
        {
            if (constraint.Width < _textBlock.DesiredSize.Width)
            {
                _svgIcon.Visibility = Visibility.Visible;
                IsEnabled = true;
            }
            else
            {
                _svgIcon.Visibility = Visibility.Collapsed;
                IsEnabled = false;
            }
        }

        return base.MeasureOverride(constraint);
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        IsChecked = false;
    }
}

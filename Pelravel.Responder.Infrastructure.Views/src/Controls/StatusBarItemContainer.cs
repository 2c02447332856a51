/*
 * A content presenter that reports the narrowest width it can take, so StatusBarPanel can shrink
 * it without going below its content's minimum.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class StatusBarItemContainer : ContentPresenter, ICalculateMinWidth
    {
        static StatusBarItemContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBarItemContainer), new FrameworkPropertyMetadata(typeof(StatusBarItemContainer)));
        }

        public double CalculateMinWidth()
        {
            double mimWidth = DesiredSize.Width;
            // With exactly one child, the result is the child's minimum plus both margins: a child
            // MinWidth of 40 with margins 4 and 4, in a container with margins 2 and 2, gives 52.
            // A desired width of zero is returned as 0.
            if (mimWidth > 0 && VisualChildrenCount == 1 && GetVisualChild(0) is FrameworkElement child)
            {
                if (child is ICalculateMinWidth calculateMinWidth)
                {
                    mimWidth = calculateMinWidth.CalculateMinWidth()
                               + child.Margin.Left + child.Margin.Right
                               + Margin.Left + Margin.Right;
                }
                else
                {
                    mimWidth = child.MinWidth
                               + child.Margin.Left + child.Margin.Right
                               + Margin.Left + Margin.Right;
                }
            }

            return mimWidth;
        }
    }
}

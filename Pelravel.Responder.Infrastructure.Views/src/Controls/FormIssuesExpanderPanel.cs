/*
 * Stacks its children vertically at full width but gives room only to the first VisibleChildren of
 * them, which is how the issues expander collapses its list to a few rows. Changing
 * VisibleChildren invalidates both measure and arrange.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class FormIssuesExpanderPanel : Panel
    {
        public static readonly DependencyProperty VisibleChildrenProperty =
            DependencyProperty.Register(
                nameof(VisibleChildren),
                typeof(int),
                typeof(FormIssuesExpanderPanel),
                new FrameworkPropertyMetadata(
                    int.MaxValue,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public int VisibleChildren
        {
            get => (int)GetValue(VisibleChildrenProperty);
            set => SetValue(VisibleChildrenProperty, value);
        }
        protected override Size MeasureOverride(Size availableSize)
        {
            if (!availableSize.IsEmpty && !double.IsInfinity(availableSize.Width) && Children.Count > 0)
            {
                double availableHeight = 0;
                for (int i = 0; i < Children.Count; i++)
                {
                    UIElement child = Children[i];
                    Size size = new Size(0, 0);
                    // Children at or past the limit are measured against a zero size, so they
                    // normally report no height. Example: with a limit of 2 and children wanting
                    // 20, 30 and 40, the panel asks for a height of 50.
                    if (i < VisibleChildren)
                    {
                        size = new Size(availableSize.Width, double.MaxValue);
                    }

                    child.Measure(size);
                    availableHeight += child.DesiredSize.Height;
                }

                return new Size(availableSize.Width, availableHeight);
            }

            // With an empty or infinite width the children are not measured here, and the base
            // result is returned.
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double y = 0;
            foreach (UIElement child in Children)
            {
                // Each child sits directly below the previous one at its measured height. In the
                // example above, the third child is placed at y 50 with a height of 0.
                child.Arrange(new Rect(
                    0,
                    y,
                    finalSize.Width,
                    child.DesiredSize.Height));
                y += child.DesiredSize.Height;
            }

            return base.ArrangeOverride(finalSize);
        }
    }

}

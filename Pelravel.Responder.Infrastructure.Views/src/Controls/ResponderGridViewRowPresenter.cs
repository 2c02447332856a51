/*
 * A row presenter that gives each cell element it adds a margin equal to CellPadding, which
 * defaults to 12 on every side. The margin is set when the cell is added, so a later change to
 * CellPadding does not reach cells already present.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderGridViewRowPresenter : GridViewRowPresenter
    {
        public static readonly DependencyProperty CellPaddingProperty = DependencyProperty.Register("CellPadding", typeof(Thickness), typeof(ResponderGridViewRowPresenter), new PropertyMetadata(new Thickness(12.0)));

        public Thickness CellPadding
        {
            get => (Thickness) this.GetValue(ResponderGridViewRowPresenter.CellPaddingProperty);
            set => this.SetValue(ResponderGridViewRowPresenter.CellPaddingProperty, value);
        }

        protected override void OnVisualChildrenChanged(
            DependencyObject visualAdded,
            DependencyObject visualRemoved)
        {
            // Visuals that are not FrameworkElements get no margin, and the base handling runs
            // after the margin is set.
            if (visualAdded is FrameworkElement frameworkElement)
                frameworkElement.Margin = this.CellPadding;
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }
    }
}

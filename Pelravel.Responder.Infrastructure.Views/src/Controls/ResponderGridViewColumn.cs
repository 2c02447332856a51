/*
 * A grid view column that builds its own header, hides itself through IsVisible and keeps its
 * width from dropping below MinWidth. The header's content and template are bound to this column's
 * HeaderContent and HeaderContentTemplate. The header's SizeChanged handler pushes the width back
 * up to MinWidth whenever a visible column gets narrower. Hiding collapses the header and sets the
 * width to zero, which the MinWidth check skips because the column is not visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderGridViewColumn : GridViewColumn
    {
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(ResponderGridViewColumn), new PropertyMetadata((PropertyChangedCallback) null));

        public static readonly DependencyProperty HeaderContentTemplateProperty = DependencyProperty.Register("HeaderContentTemplate", typeof(DataTemplate), typeof(ResponderGridViewColumn), new PropertyMetadata((PropertyChangedCallback) null));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(ResponderGridViewColumn), new PropertyMetadata((object) true, new PropertyChangedCallback(ResponderGridViewColumn.OnIsVisibleChanged)));

        /// <summary>
        /// Default 60, enforced only while IsVisible is true.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(ResponderGridViewColumn), new PropertyMetadata((object) 60.0));

        public ResponderGridViewColumn()
        {
            GridViewColumnHeader columnHeader = new GridViewColumnHeader();
            ((ContentControl) columnHeader).SetBinding(ContentControl.ContentProperty, (BindingBase) new Binding("HeaderContent")
            {
                // The binding source is set to the column itself, so the path resolves against its
                // properties and not the header's data context.
                Source = (object) this
            });
            ((ContentControl) columnHeader).SetBinding(ContentControl.ContentTemplateProperty, (BindingBase) new Binding("HeaderContentTemplate")
            {
                Source = (object) this
            });
            // The header's size change is what triggers the MinWidth check.
            columnHeader.SizeChanged += new SizeChangedEventHandler(HeaderOnSizeChanged);
            ((GridViewColumn) this).Header = (object) columnHeader;
        }

        public object HeaderContent
        {
            get => this.GetValue(ResponderGridViewColumn.HeaderContentProperty);
            set => this.SetValue(ResponderGridViewColumn.HeaderContentProperty, value);
        }

        public DataTemplate HeaderContentTemplate
        {
            get => (DataTemplate) ((DependencyObject) this).GetValue(ResponderGridViewColumn.HeaderContentTemplateProperty);
            set => ((DependencyObject) this).SetValue(ResponderGridViewColumn.HeaderContentTemplateProperty, (object) value);
        }

        public bool IsVisible
        {
            get => (bool) ((DependencyObject) this).GetValue(ResponderGridViewColumn.IsVisibleProperty);
            set => ((DependencyObject) this).SetValue(ResponderGridViewColumn.IsVisibleProperty, (object) value);
        }

        public double MinWidth
        {
            get => (double) ((DependencyObject) this).GetValue(ResponderGridViewColumn.MinWidthProperty);
            set => ((DependencyObject) this).SetValue(ResponderGridViewColumn.MinWidthProperty, (object) value);
        }

        private void HeaderOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: with MinWidth 60, a visible column dragged to 40 is set back to 60. Hidden
            // columns skip the check, or their zero width would be raised to 60.
            if (!this.IsVisible || e.NewSize.Width >= this.MinWidth)
                return;
            ((RoutedEventArgs) e).Handled = true;
            if (!(sender is GridViewColumnHeader viewColumnHeader))
                return;
            viewColumnHeader.Column.Width = this.MinWidth;
        }

        private static void OnIsVisibleChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ResponderGridViewColumn gridViewColumn))
                return;
            gridViewColumn.OnIsVisibleChanged();
        }

        private void OnIsVisibleChanged()
        {
            if (this.IsVisible)
            {
                // A NaN width makes the column size itself to its content, so the width it had
                // before hiding is not restored.
                if (((GridViewColumn) this).Header is GridViewColumnHeader header)
                    ((UIElement) header).Visibility = Visibility.Visible;
                ((GridViewColumn) this).Width = double.NaN;
            }
            else
            {
                // The header is collapsed and the width set to zero, so the column takes no space.
                if (((GridViewColumn) this).Header is GridViewColumnHeader header)
                    ((UIElement) header).Visibility = Visibility.Collapsed;
                ((GridViewColumn) this).Width = 0.0;
            }
        }
    }
}

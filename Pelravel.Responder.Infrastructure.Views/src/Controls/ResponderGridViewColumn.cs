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

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(ResponderGridViewColumn), new PropertyMetadata(true, new PropertyChangedCallback(ResponderGridViewColumn.OnIsVisibleChanged)));

        /// <summary>
        /// Default 60, enforced only while IsVisible is true.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(ResponderGridViewColumn), new PropertyMetadata(60.0));

        public ResponderGridViewColumn()
        {
            GridViewColumnHeader columnHeader = new GridViewColumnHeader();
            columnHeader.SetBinding(ContentControl.ContentProperty, new Binding("HeaderContent")
            {
                // The binding source is set to the column itself, so the path resolves against its
                // properties and not the header's data context.
                Source = this
            });
            columnHeader.SetBinding(ContentControl.ContentTemplateProperty, new Binding("HeaderContentTemplate")
            {
                Source = this
            });
            // The header's size change is what triggers the MinWidth check.
            columnHeader.SizeChanged += new SizeChangedEventHandler(HeaderOnSizeChanged);
            Header = columnHeader;
        }

        public object HeaderContent
        {
            get => this.GetValue(ResponderGridViewColumn.HeaderContentProperty);
            set => this.SetValue(ResponderGridViewColumn.HeaderContentProperty, value);
        }

        public DataTemplate HeaderContentTemplate
        {
            get => (DataTemplate) GetValue(ResponderGridViewColumn.HeaderContentTemplateProperty);
            set => SetValue(ResponderGridViewColumn.HeaderContentTemplateProperty, value);
        }

        public bool IsVisible
        {
            get => (bool) GetValue(ResponderGridViewColumn.IsVisibleProperty);
            set => SetValue(ResponderGridViewColumn.IsVisibleProperty, value);
        }

        public double MinWidth
        {
            get => (double) GetValue(ResponderGridViewColumn.MinWidthProperty);
            set => SetValue(ResponderGridViewColumn.MinWidthProperty, value);
        }

        private void HeaderOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: with MinWidth 60, a visible column dragged to 40 is set back to 60. Hidden
            // columns skip the check, or their zero width would be raised to 60.
            if (!this.IsVisible || e.NewSize.Width >= this.MinWidth)
                return;
            e.Handled = true;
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
                if (Header is GridViewColumnHeader header)
                    header.Visibility = Visibility.Visible;
                Width = double.NaN;
            }
            else
            {
                // The header is collapsed and the width set to zero, so the column takes no space.
                if (Header is GridViewColumnHeader header)
                    header.Visibility = Visibility.Collapsed;
                Width = 0.0;
            }
        }
    }
}

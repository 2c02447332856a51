/*
 * One suggestion row: clicking it tells the owning box that this row was chosen, and becoming
 * highlighted scrolls it into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AutoCompleteBoxItem : ContentControl
    {
        /// <summary>
        /// Owning box that is notified on mouse down; while it is null, clicking the row selects
        /// nothing.
        /// </summary>
        internal BaseAutoCompleteBox _parent;

        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register(
                "IsHighlighted", 
                typeof (bool),
                typeof (AutoCompleteBoxItem),
                new PropertyMetadata(false, OnIsHighlightedChanged));

        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        static AutoCompleteBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (AutoCompleteBoxItem), new FrameworkPropertyMetadata(typeof (AutoCompleteBoxItem)));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            _parent?.OnItemSelected(this);
        }

        private static void OnIsHighlightedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoCompleteBoxItem = d as AutoCompleteBoxItem;
            if(autoCompleteBoxItem != null && autoCompleteBoxItem.IsHighlighted)
            {
                // Only a change to highlighted scrolls the row; losing the highlight does nothing,
                // so moving through the list keeps the current row visible.
                autoCompleteBoxItem.BringIntoView();
            }
        }
    }
}

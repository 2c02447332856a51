/*
 * Mirrors whether the attached element has focus into a bindable HasFocus property. Attaching and
 * detaching choose the same events by element type, so the handlers added in one are the ones
 * removed in the other. Auto-complete boxes use keyboard-focus-within changes, and every other
 * element uses GotFocus and LostFocus.
 */
using Microsoft.Xaml.Behaviors;
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Behaviour
{
    public class OnFocusBehaviour : Behavior<UIElement>
    {
        /// <summary>
        /// The value stays false until the first focus event; the behaviour only writes it and
        /// never reads it.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty = DependencyProperty.Register("HasFocus", typeof(bool), typeof(OnFocusBehaviour), new PropertyMetadata(false));

        public bool HasFocus
        {
            get => (bool)GetValue(HasFocusProperty);
            set => SetValue(HasFocusProperty, value);
        }
        
        protected override void OnAttached()
        {
            if (AssociatedObject is BaseAutoCompleteBox) // only this behaves differently as focus changes on different events
            {
                // GotFocus and LostFocus don't work for this thing, instead we can look at IsKeyboardFocusedWithin in the IsKeyboardFocusedChanged event. https://github.com/dotnet/wpf/issues/2103#issuecomment-345145531
                AssociatedObject.IsKeyboardFocusWithinChanged += AssociatedObjectOnIsKeyboardFocusedChanged;
                return;
            }
            
            AssociatedObject.GotFocus += AssociatedObjectOnGotFocus;
            AssociatedObject.LostFocus += AssociatedObjectOnLostFocus;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject is BaseAutoCompleteBox)
            {
                AssociatedObject.IsKeyboardFocusWithinChanged -= AssociatedObjectOnIsKeyboardFocusedChanged;
                return;
            }
            
            AssociatedObject.GotFocus -= AssociatedObjectOnGotFocus;
            AssociatedObject.LostFocus -= AssociatedObjectOnLostFocus;
        }
        
        /// <summary>
        /// GotFocus bubbles, so it also fires when a descendant takes focus. IsFocused then reads
        /// the element's own state and can leave HasFocus false.
        /// </summary>
        private void AssociatedObjectOnGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                HasFocus = uiElement.IsFocused;
            }
        }
        
        private void AssociatedObjectOnLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                HasFocus = uiElement.IsFocused;
            }
        }
        
        private void AssociatedObjectOnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus anywhere inside the box, such as its inner text field, counts as having focus
            // here.
            if (e.Property.Name == "IsKeyboardFocusWithin")
            {
                HasFocus = (bool)e.NewValue;
            }
        }
    }
}

/*
 * Drop-down button of the auto-complete box: it raises Click on mouse down and ignores the mouse
 * while the drop-down is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AutoCompleteButton : Control
    {
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register(
                "IsDropDownOpen",
                typeof (bool),
                typeof (AutoCompleteButton),
                new PropertyMetadata(false, OnIsDropDownOpenChanged));

        public event EventHandler Click;

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        static AutoCompleteButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (AutoCompleteButton),
                new FrameworkPropertyMetadata(typeof (AutoCompleteButton)));
        }

        public AutoCompleteButton()
        {
            // It never takes keyboard focus, so clicking it leaves focus where it was, for example
            // in the text entry.
            IsTabStop = false;
            Focusable = false;
            
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Click fires when any mouse button is pressed, not when it is released, and the event
            // is then marked handled.
            Click?.Invoke(this, e);
            e.Handled = true;
            base.OnMouseDown(e);
        }
        
        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoCompleteButton = d as AutoCompleteButton;
            if(autoCompleteButton != null)
            {
                autoCompleteButton.OnIsDropDownOpenChanged();
            }
        }

        private void OnIsDropDownOpenChanged()
        {
            // While the drop-down is open the button is left out of hit testing, so clicks pass to
            // whatever lies beneath and Click cannot fire until it closes.
            IsHitTestVisible = !IsDropDownOpen;
        }
    }
}

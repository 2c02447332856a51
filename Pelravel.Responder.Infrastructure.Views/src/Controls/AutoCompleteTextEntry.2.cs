/*
 * Text entry of the auto-complete box: it selects all of its text when it gets focus and scrolls
 * back to the start of the text when focus leaves.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AutoCompleteTextEntry : ResponderTextBox
    {
        private ScrollViewer _scrollViewer;

        public bool HasFocus => HasEffectiveKeyboardFocus;

        static AutoCompleteTextEntry()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (AutoCompleteTextEntry),
                new FrameworkPropertyMetadata(typeof (AutoCompleteTextEntry)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // When the template has no PART_ContentHost scroll viewer, DisplayTextStart does
            // nothing.
            _scrollViewer = Template.FindName("PART_ContentHost", this) as ScrollViewer;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            DisplayTextStart();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Selecting everything lets the next keystroke replace the old value.
            SelectAll();
        }

        public void DisplayTextStart()
        {
            _scrollViewer?.ScrollToHorizontalOffset(0);
        }
    }
}

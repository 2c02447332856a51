/*
 * Text field of the autocomplete box that selects all its text on focus and scrolls back to the
 * start on losing focus, through the template's PART_ContentHost ScrollViewer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteTextEntry : ResponderTextBox
{
    private ScrollViewer _scrollViewer;

    public bool HasFocus => HasEffectiveKeyboardFocus;

    static AutoCompleteTextEntry()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteTextEntry), new FrameworkPropertyMetadata(typeof(AutoCompleteTextEntry)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Null when the template has no ScrollViewer named PART_ContentHost; DisplayTextStart then
        // does nothing.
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
        // Selecting everything lets the next keystroke replace the whole value.
        SelectAll();
    }

    public void DisplayTextStart()
    {
        _scrollViewer?.ScrollToHorizontalOffset(0);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new AutoCompleteTextEntryAutomationPeer(this);
    }
}

/*
 * Exposes the control to UI Automation as an Edit element built on the inner text entry, with a
 * Value pattern that reads and writes the owner's Text.
 */
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class MultiSelectTextBoxAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
    private readonly MultiSelectTextBox _owner;

    /// <summary>
    /// The inner entry is the peer's element, so its on-screen area is what automation reports.
    /// </summary>
    public MultiSelectTextBoxAutomationPeer(MultiSelectTextBox owner) : base(owner.TextEntry)
    {
        _owner = owner;
    }

    protected override string GetClassNameCore()
    {
        return "MultiSelectTextBox";
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        return patternInterface == PatternInterface.Value ? this : base.GetPattern(patternInterface);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Edit;
    }

    protected override bool HasKeyboardFocusCore()
    {
        return _owner.IsFocused || _owner.TextEntry.IsFocused;
    }

    protected override void SetFocusCore()
    {
        _owner.TextEntry.Focus();
    }

    public bool IsReadOnly => _owner.IsReadOnly;

    public string Value => _owner.Text ?? string.Empty;

    public void SetValue(string value)
    {
        // Writes are ignored when the control is disabled or read-only, or when the value is null.
        if (_owner.IsEnabled && !_owner.IsReadOnly && value != null)
        {
            _owner.Text = value;
        }
    }
}

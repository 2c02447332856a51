/*
 * UI Automation peer that presents the incident number control as read-only Text implementing the
 * Value pattern. Both its name and its value come from the owner's Value, so assistive tools read
 * the combined left and right text rather than the truncated drawing.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadIncidentNumberControlAutomationPeer : FrameworkElementAutomationPeer, System.Windows.Automation.Provider.IValueProvider
{
    private readonly CadIncidentNumberControl _owner;

    public CadIncidentNumberControlAutomationPeer(CadIncidentNumberControl owner) : base(owner)
    {
        _owner = owner;
    }

    protected override string GetClassNameCore()
    {
        return nameof(CadIncidentNumberControl);
    }

    protected override string GetNameCore()
    {
        // When both texts are null, Value is null and the name falls back to the class name.
        return _owner.Value ?? nameof(CadIncidentNumberControl);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Text;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        // Only the Value pattern is served by this peer; other patterns go to the base
        // implementation.
        if (patternInterface == PatternInterface.Value)
        {
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    /// <summary>
    /// Does nothing; IsReadOnly reports true, and Value is derived from LeftText and RightText.
    /// </summary>
    public void SetValue(string value)
    {
        // Read-only
    }

    public bool IsReadOnly => true;

    public string Value => _owner.Value;
}

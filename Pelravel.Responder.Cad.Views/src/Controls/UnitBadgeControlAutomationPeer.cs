/*
 * Presents a UnitBadgeControl to UI Automation as a custom control named after its call sign, with
 * a read-only Value pattern that returns the same call sign.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

public class UnitBadgeControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
    private readonly UnitBadgeControl _owner;

    public UnitBadgeControlAutomationPeer(UnitBadgeControl owner) : base(owner)
    {
        _owner = owner;
    }

    protected override string GetClassNameCore()
    {
        return nameof(UnitBadgeControl);
    }

    protected override string GetNameCore()
    {
        // Falls back to the type name when no call sign is set.
        return _owner.CallSign ?? nameof(UnitBadgeControl);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Custom;
    }

    public override object GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.Value)
        {
            return this;
        }

        return base.GetPattern(patternInterface);
    }

    /// <summary>
    /// Does nothing; IsReadOnly returns true, so clients are told the value can't be set.
    /// </summary>
    public void SetValue(string value)
    {
    }

    public bool IsReadOnly
    {
        get { return true; }
    }

    public string Value
    {
        get { return _owner.CallSign; }
    }
}

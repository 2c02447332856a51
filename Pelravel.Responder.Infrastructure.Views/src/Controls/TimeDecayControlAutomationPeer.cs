/*
 * Gives TimeDecayControl its own class name for UI Automation and counts it as a control element
 * only while it is visible, so hidden labels are left out of the control view.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TimeDecayControlAutomationPeer : TextBlockAutomationPeer
{
    public TimeDecayControlAutomationPeer(TextBlock owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(TimeDecayControl);
    }

    protected override bool IsControlElementCore()
    {
        var frameworkElement = (TextBlock)base.Owner;
        return frameworkElement.IsVisible;
    }
}

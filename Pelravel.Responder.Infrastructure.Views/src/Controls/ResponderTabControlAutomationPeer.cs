/*
 * Supplies a tab control automation peer whose tab item peers also expose the controls shown
 * inside each tab, so UI Automation clients can reach them. The control peer creates the custom
 * item peers. Each item peer appends the automation children of the ContentPresenter that the
 * ResponderTabControl finds for its item to the base children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// This AP fixes https://github.com/dotnet/wpf/issues/8088, which prevents UI Automation (Appium/WinAppDriver) apps from automating the WPF app
/// </summary>
public class ResponderTabControlAutomationPeer : TabControlAutomationPeer
{
    public ResponderTabControlAutomationPeer(ResponderTabControl owner) : base(owner)
    {
    }

    protected override ItemAutomationPeer CreateItemAutomationPeer(object item) => new ResponderTabItemAutomationPeer(item, this);
}

public class ResponderTabItemAutomationPeer : TabItemAutomationPeer
{
    public ResponderTabItemAutomationPeer(object owner, ResponderTabControlAutomationPeer tabControlAutomationPeer) : base(owner, tabControlAutomationPeer)
    {
    }

    protected override List<AutomationPeer>? GetChildrenCore()
    {
        // A null base result becomes an empty list so content children can still be added. If no
        // presenter is found for the item, only the base children are returned.
        var children = base.GetChildrenCore() ?? new List<AutomationPeer>();
        if (ItemsControlAutomationPeer.Owner is ResponderTabControl tc)
        {
            // Manually return children here since base method fails to do so
            var contPres = tc.FindChildContentPresenter(Item);
            if (contPres != null)
            {
                var childPeers = new FrameworkElementAutomationPeer(contPres).GetChildren();
                if (childPeers != null)
                    children.AddRange(childPeers);
            }
        }

        return children;
    }
}

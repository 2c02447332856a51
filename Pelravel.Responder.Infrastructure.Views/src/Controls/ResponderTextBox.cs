/*
 * Text box whose only change is to supply a ResponderTextBoxAutomationPeer, so its UI Automation
 * behaviour comes from that peer.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderTextBox : TextBox
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ResponderTextBoxAutomationPeer(this);
        }
    }
}

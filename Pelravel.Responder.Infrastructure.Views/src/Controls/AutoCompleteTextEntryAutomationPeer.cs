/*
 * Hides the text entry from the UI Automation content view, leaving it only in the control view.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteTextEntryAutomationPeer : ResponderTextBoxAutomationPeer
{
    public AutoCompleteTextEntryAutomationPeer(AutoCompleteTextEntry owner) : base(owner)
    {
    }

    protected override bool IsContentElementCore()
    {
        return false;
    }
}

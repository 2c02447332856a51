/*
 * Reports the class name AutoCompleteBox to UI Automation; everything else comes from
 * BaseAutoCompleteBoxAutomationPeer.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteBoxAutomationPeer : BaseAutoCompleteBoxAutomationPeer
{
    public AutoCompleteBoxAutomationPeer(AutoCompleteBox owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return "AutoCompleteBox";
    }
}

/*
 * Exposes AutoCompleteBox to UI Automation with the shared base peer's behaviour, changing only
 * the reported class name.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AutoCompleteBoxAutomationPeer : BaseAutoCompleteBoxAutomationPeer
    {
        public AutoCompleteBoxAutomationPeer(AutoCompleteBox owner)
            : base(owner)
        {
            
        }

        protected override string GetClassNameCore()
        {
            return "AutoCompleteBox";
        }
    }
}

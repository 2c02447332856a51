/*
 * Supplies UI Automation data for a Callout, reporting it as a Group with the fixed class name
 * "Callout".
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class CalloutAutomationPeer : FrameworkElementAutomationPeer
    {
        public CalloutAutomationPeer(Callout owner) : base(owner)
        { }

        protected override string GetClassNameCore()
        {
            return "Callout";
        }

        protected override string GetNameCore()
        {
            // Header is used as the name only when it is a string; otherwise the class name stands
            // in.
            if (Owner is Callout c && c.Header is string header)
                return header;
            else
                return GetClassNameCore();
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Group;
        }

    }
}

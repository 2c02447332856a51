/*
 * Automation peer that hides the Text pattern for a read-only ResponderTextBox by returning null
 * for it. Every other pattern, and the Text pattern for editable boxes or other owners, comes from
 * the base TextBoxAutomationPeer.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderTextBoxAutomationPeer : TextBoxAutomationPeer
    {
        public ResponderTextBoxAutomationPeer(TextBox owner)
            : base(owner)
        {
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Text)
            {
                if (Owner is ResponderTextBox responderTextBox && responderTextBox.IsReadOnly)
                {
                    return null;
                }
            }

            return base.GetPattern(patternInterface);
        }
    }
}

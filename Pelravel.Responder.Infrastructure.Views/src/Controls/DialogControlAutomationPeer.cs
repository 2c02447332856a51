/*
 * Describes a DialogControl to UI Automation as a Group, named by its Header when that is a string
 * and by the class name otherwise; the reported class name is always DialogControl.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DialogControlAutomationPeer : FrameworkElementAutomationPeer
{
    public DialogControlAutomationPeer(DialogControl owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(DialogControl);
    }

    protected override string GetNameCore()
    {
        return (Owner as DialogControl)?.Header as string ?? nameof(DialogControl);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Group;
    }
}

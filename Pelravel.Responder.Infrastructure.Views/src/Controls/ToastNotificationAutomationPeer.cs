/*
 * Describes a single toast to UI Automation as a list item, named by its Content when that is a
 * string and otherwise by the class name, so a narrator can announce plain-text notices.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ToastNotificationAutomationPeer : FrameworkElementAutomationPeer
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ToastNotificationAutomationPeer" /> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public ToastNotificationAutomationPeer(ToastNotification owner)
        : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(ToastNotification);
    }

    protected override string GetNameCore()
    {
        return (Owner as ToastNotification)?.Content as string
               ?? nameof(ToastNotification);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.ListItem;
    }
}

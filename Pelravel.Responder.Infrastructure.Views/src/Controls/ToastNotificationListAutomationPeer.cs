using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Describes the toast list to UI Automation as a List with its own class name, so that together
/// with each toast's ListItem peer a narrator can present the notices as a list.
/// </summary>
public class ToastNotificationListAutomationPeer : FrameworkElementAutomationPeer
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ToastNotificationListAutomationPeer" /> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    public ToastNotificationListAutomationPeer(ToastNotificationList owner)
        : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(ToastNotificationList);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.List;
    }
}

/*
 * Reports EmptyStateControl as the class name and the control's Title as the automation name,
 * falling back to the class name when Title is null.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class EmptyStateControlAutomationPeer : FrameworkElementAutomationPeer
{
    public EmptyStateControlAutomationPeer(EmptyStateControl owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(EmptyStateControl);
    }

    protected override string GetNameCore()
    {
        return (Owner as EmptyStateControl)?.Title ?? nameof(EmptyStateControl);
    }
}

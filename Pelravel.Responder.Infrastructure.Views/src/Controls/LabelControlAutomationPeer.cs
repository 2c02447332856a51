/*
 * An automation peer for LabelControl. It reports the class name LabelControl and the control type
 * Group, and uses the Label as the accessible name only when that label is a string.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class LabelControlAutomationPeer : FrameworkElementAutomationPeer
{
    public LabelControlAutomationPeer(LabelControl control)
        : base(control)
    {
    }

    protected override string GetClassNameCore()
    {
        return nameof(LabelControl);
    }

    /// <summary>
    /// A label that is an element, a number or a data object gives null, leaving the peer without a
    /// name.
    /// </summary>
    protected override string? GetNameCore()
    {
        if (Owner is LabelControl control)
        {
            if (control.Label is string label)
            {
                return label;
            }
        }

        return null;
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Group;
    }
}

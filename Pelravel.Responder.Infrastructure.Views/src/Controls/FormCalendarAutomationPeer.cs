/*
 * Wraps a FormCalendar in the base framework-element peer, which supplies every automation
 * property except the two overridden here.
 */
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FormCalendarAutomationPeer : FrameworkElementAutomationPeer
{
    public FormCalendarAutomationPeer(FormCalendar owner)
        : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        // A constant, so subclasses of FormCalendar still report this name.
        return "FormCalendar";
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Calendar;
    }
}

/*
 * Exposes a suggestion entry to UI Automation as a list item with class name AutoCompleteBoxItem,
 * so assistive tools treat entries as members of a list.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteBoxItemAutomationPeer : FrameworkElementAutomationPeer
{
    public AutoCompleteBoxItemAutomationPeer(AutoCompleteBoxItem owner) : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
        return "AutoCompleteBoxItem";
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.ListItem;
    }
}

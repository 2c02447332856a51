/*
 * Builds the autocomplete box's automation peer on its TextEntry, handing that inner element to
 * the text-box peer base.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class BaseAutoCompleteBoxAutomationPeer : ResponderTextBoxAutomationPeer
{
    public BaseAutoCompleteBoxAutomationPeer(BaseAutoCompleteBox owner) : 
        base(owner.TextEntry)
    {
    }
}

/*
 * Two presentation styles for an action, with implicit values 0 and 1.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public enum ActionDisplayType
{
    ActionCompact,
    Hyperlink
}

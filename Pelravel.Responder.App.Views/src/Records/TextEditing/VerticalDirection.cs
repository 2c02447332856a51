/*
 * Up is -1 and down is 1, so a value can serve directly as a signed step.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing;

public enum VerticalDirection
{
    UP = -1,
    DOWN = 1
}

/*
 * The three placements an action can have: primary, secondary or overflow.
 */
namespace Pelravel.Responder.Records.Services.Model.FormAction;

public enum FormActionDisplayType
{
    Primary,
    Secondary,
    Overflow
}

/*
 * String keys that forms use to bind code-table entries: description, id, code and display value.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class BaseFormBindings
{
    public const string PrimaryCodeTableDisplay = "description";
    public const string CodeTableId = "id";
    public const string CodeTableCode = "code";
    public const string CodeTableDisplayValue = "displayValue";
}

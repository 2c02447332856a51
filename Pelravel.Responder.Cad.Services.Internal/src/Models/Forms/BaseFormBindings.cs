/*
 * String keys for binding form fields to code-table records and their display text.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class BaseFormBindings
{
    public const string PrimaryCodeTableDisplay = "description";

    // code table properties
    public const string CodeTableId = "id";
    public const string CodeTableCode = "code";
    public const string CodeTableDisplayValue = "displayValue";
}

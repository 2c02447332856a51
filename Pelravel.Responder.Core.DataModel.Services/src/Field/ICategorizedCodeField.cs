/*
 * Code field that may be categorized, with an optional category name.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface ICategorizedCodeField : ICodeField
{
    bool IsCategorized { get; }
    string? Category { get; }
}

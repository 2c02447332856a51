/*
 * Multi-value text field with categorized code table support and an optional select string.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IMultiselectSuggestingTextField : IMultiselectTextField, ICategorizedCodeField
{
    string? Select { get; }
}

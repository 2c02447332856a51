/*
 * Categorized code field adding optional primary and secondary display strings.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IChoiceFieldShared : ICategorizedCodeField
{
    string? PrimaryDisplay { get; }
    string? SecondaryDisplay { get; }
}

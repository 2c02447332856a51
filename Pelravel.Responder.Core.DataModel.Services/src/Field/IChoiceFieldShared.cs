/*
 * Code field that also exposes optional primary and secondary display text.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IChoiceFieldShared : ICodeField
{
	string? PrimaryDisplay { get; }

	string? SecondaryDisplay { get; }
}

/*
 * Code field whose filtered subset of codes can change at runtime; the subset may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IDynamicFilteredChoiceField : ICodeField
{
	event EventHandler? FilteredCodesChanged;

	IEnumerable<Code>? FilteredCodes { get; }
}

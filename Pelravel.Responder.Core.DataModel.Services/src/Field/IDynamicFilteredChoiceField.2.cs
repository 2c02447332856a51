/*
 * Primitive field whose possibly null filtered code set can change, signalled by
 * FilteredCodesChanged.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IDynamicFilteredChoiceField : IPrimitiveField
{
    event EventHandler FilteredCodesChanged;
    IEnumerable<Code>? FilteredCodes { get; }
}

/*
 * Victim receipt input: the receipt metadata plus an optional victim composite field and that
 * victim's primitive fields.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IVictimReceiptData : IVictimReceiptMetaData
{
	ICompositeField? Victim { get; }

	IReadOnlyList<IPrimitiveField> VictimFields  { get; }
}

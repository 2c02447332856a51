/*
 * Receipt metadata plus an optional victim composite field and optional victim primitive fields.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

using Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IVictimReceiptData : IVictimReceiptMetaData
{
    ICompositeField? Victim { get; }
    IReadOnlyList<IPrimitiveField>? VictimFields { get; }
}

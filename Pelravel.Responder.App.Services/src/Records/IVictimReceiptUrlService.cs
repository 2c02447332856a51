/*
 * Supplies a fixed base URL and builds a victim receipt URL from a victim composite field.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Records;

public interface IVictimReceiptUrlService
{
    string CityProtectUrl { get; }
    string GetVictimReceiptUrl(ICompositeField victim);
}

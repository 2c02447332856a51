/*
 * Exposes an optional URL and builds a receipt URL string for a given composite victim field.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Records.Services
{
    public interface IVictimReceiptUrlService
    {
        string? CityProtectUrl { get; }
        string GetVictimReceiptUrl(ICompositeField victim);
    }
}

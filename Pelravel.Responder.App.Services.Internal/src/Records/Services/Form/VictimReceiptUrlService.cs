/*
 * Builds the link a victim uses to view a receipt, from the configured portal base, the signed-in
 * user's agency and the victim's latest receipt.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.App.Services.Internal.Records.Context;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class VictimReceiptUrlService : IVictimReceiptUrlService
    {
        private readonly string _portalBaseUrl;
        private readonly IIdentitySource _identitySource;

        public VictimReceiptUrlService(IOptions<RecordsSettings> settings, IIdentitySource identitySource)
        {
            // Both settings are read once here, so later option changes are not seen by this
            // instance.
            CityProtectUrl = settings.Value.CityProtectUrl;
            _portalBaseUrl = settings.Value.VictimReceiptPortalBaseUrl;
            _identitySource = identitySource;
        }

        public string CityProtectUrl { get; }

        public string GetVictimReceiptUrl(ICompositeField victim)
        {
            var customerId = GetCustomerId();
            var receiptId = GetReceiptId(victim);
            // The parts are joined with no separator added after the base, so for base B, agency A
            // and receipt R the link is B + A + "/receipts/" + R.
            return _portalBaseUrl + customerId + "/receipts/" + receiptId;
        }

        private string GetCustomerId()
        {
            return _identitySource.User.Agency;
        }

        private string GetReceiptId(ICompositeField victim)
        {
            return victim.GetEntityMetadata().LastReceipt.Id;
        }
    }
}

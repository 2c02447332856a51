/*
 * Builds the link to a victim's receipt on a portal from configured settings, the current user's
 * agency and the receipt last recorded on the victim's entity. Also exposes a second configured
 * URL unchanged.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Records.Services.Internal.Context;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
{
    public class VictimReceiptUrlService : IVictimReceiptUrlService
    {
        private readonly IIdentitySource _identitySource;
        private readonly string _portalBaseUrl;

        public VictimReceiptUrlService(
            IOptions<RecordsSettings> settings,
            IIdentitySource identitySource)
        {
            // Both URLs are read once from the options at construction; later changes to the
            // settings do not reach this instance.
            CityProtectUrl = settings.Value.CityProtectUrl;
            _portalBaseUrl = settings.Value.VictimReceiptPortalBaseUrl;
            _identitySource = identitySource;
        }

        public string CityProtectUrl { get; }

        public string GetVictimReceiptUrl(
            ICompositeField victim)
        {
            var customerId = GetCustomerId();

            var receiptId = GetReceiptId(victim);

            // With base B, agency A and receipt R this gives "BA/receipts/R"; no separator is
            // inserted between base and agency, so the configured base supplies any slash.
            return $"{_portalBaseUrl}{customerId}/receipts/{receiptId}";
        }

        private string GetCustomerId()
        {
            return _identitySource.User.Agency;
        }

        private string GetReceiptId(ICompositeField victim)
        {
            // Uses the id of the last receipt in the victim's entity metadata, so the link points
            // at the most recent receipt only.
            return victim.GetEntityMetadata().LastReceipt.Id;
        }
    }
}

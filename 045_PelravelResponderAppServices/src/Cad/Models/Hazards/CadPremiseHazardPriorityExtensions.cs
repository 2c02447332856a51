/*
 * Converts the optional hazard priority from the streaming gateway into the app's three-level
 * priority. Normal, special attention and priority all become Normal, and so does a missing value.
 * Only high and critical keep levels of their own.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
    public static class CadPremiseHazardPriorityExtensions
    {
        public static CadPremiseHazardPriority ToCadPremiseHazardPriority(this V2PremiseHazardPriorityType? dto)
        {
            // Any value outside the named cases throws instead of falling back to Normal, such as
            // a number cast to the enum that has no name.
            return dto switch
            {
                V2PremiseHazardPriorityType.V3NORMAL => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.V3SPECIALATTENTION => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.V3PRIORITY => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.V3HIGH => CadPremiseHazardPriority.High,
                V2PremiseHazardPriorityType.V3CRITICAL => CadPremiseHazardPriority.Critical,
                null => CadPremiseHazardPriority.Normal,
                _ => throw new ArgumentOutOfRangeException(nameof(dto), dto, null)
            };
        }
    }
}

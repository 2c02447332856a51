/*
 * Converts the optional hazard priority from the streaming gateway into the app's three-level
 * priority. Unset, low and medium all become Normal, and so does a missing value.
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
                V2PremiseHazardPriorityType.Unset => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.Low => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.Medium => CadPremiseHazardPriority.Normal,
                V2PremiseHazardPriorityType.High => CadPremiseHazardPriority.High,
                V2PremiseHazardPriorityType.Critical => CadPremiseHazardPriority.Critical,
                null => CadPremiseHazardPriority.Normal,
                _ => throw new ArgumentOutOfRangeException(nameof(dto), dto, null)
            };
        }
    }
}

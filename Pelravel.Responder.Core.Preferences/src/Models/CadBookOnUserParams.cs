/*
 * Carries a unit's dispatch book-on details, serialized under JSON keys that differ from the
 * property names, and compares two such sets to tell whether the details have changed.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Preferences.Models
{
    public class CadBookOnUserParams
    {
        [JsonProperty("callsign")]
        public string UnitNumber { get; set; }

        [JsonProperty("vehicleId")]
        public string VehicleId { get; set; }

        [JsonProperty("role")]
        public string RoleId { get; set; }

        [JsonProperty("coverageArea")]
        public ICollection<string> CoverageAreaId { get; set; }

        [JsonProperty("sector")]
        public ICollection<string> Sector { get; set; }

        [JsonProperty("beat")]
        public ICollection<string> Beat { get; set; }

        /// <summary>
        /// RoleId is not compared, so a change of role alone returns false; other must not be null,
        /// since its members are read directly.
        /// </summary>
        public bool HaveBookOnParametersChanged(CadBookOnUserParams other)
        {
            return UnitNumber != other.UnitNumber
                   || VehicleId != other.VehicleId
                   || !CoverageAreaId.AreContentsEqual(other.CoverageAreaId, true)
                   || !Sector.AreContentsEqual(other.Sector, true)
                   || !Beat.AreContentsEqual(other.Beat, true);
        }
    }
}

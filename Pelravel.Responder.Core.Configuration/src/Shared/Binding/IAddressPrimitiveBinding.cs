/*
 * Read-only contract for address bindings: one path per address component, plus a default AllPaths
 * member that enumerates them.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public interface IAddressPrimitiveBinding : IBinding
    {
        string LatitudePath { get; }

        string LongitudePath { get; }

        string LocationNamePath { get; }

        string StreetFullTextPath { get; }

        string CityPath { get; }

        string StatePath { get; }

        string ZipPath { get; }

        string LocationMarkPath { get; }

        string VerifiedPath { get; }

        string JurisdictionPath { get; }

        string ReportingDistrictPath { get; }

        /// <summary>
        /// These three Cad key paths are not part of AllPaths.
        /// </summary>
        string CadAreaKeyPath { get; }

        string CadSectorKeyPath { get; }

        string CadBeatKeyPath { get; }

        /// <summary>
        /// Yields eleven paths in declaration order and leaves out the three Cad key paths. It does
        /// not filter out null or empty paths. Each enumeration reads the current property values.
        /// </summary>
        IEnumerable<string> AllPaths
        {
            get
            {
                yield return LatitudePath;
                yield return LongitudePath;
                yield return LocationNamePath;
                yield return StreetFullTextPath;
                yield return CityPath;
                yield return StatePath;
                yield return ZipPath;
                yield return LocationMarkPath;
                yield return VerifiedPath;
                yield return JurisdictionPath;
                yield return ReportingDistrictPath;
            }
        }
    }
}

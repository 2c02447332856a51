/*
 * Defines the object names and JSON-path-style bindings that map the address form's fields onto an
 * address object. Every path starts at the root "$". Street, city, coordinates and similar values
 * sit directly under the root, and the area, sector and beat keys sit under a nested jurisdiction
 * object.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    public static class AddressFormBindings
    {
        public const string KeyObjectName = "key";
        public const string AddressObjectName = "address";
        public const string JurisdictionObjectName = "jurisdiction";

        /// <summary>
        /// For example, "areaKey" becomes "$.jurisdiction.areaKey".
        /// </summary>
        static string ToJurisdictionPath(string subPath)
        {
            return ToRootPath($"{JurisdictionObjectName}.{subPath}");
        }

        /// <summary>
        /// Adds no prefix: "city" becomes "$.city", so address values are read from the root and
        /// not from an "address" object.
        /// </summary>
        static string ToAddressPath(string subPath)
        {
            return ToRootPath(subPath);
        }

        static string ToRootPath(string location)
        {
            return $"$.{location}";
        }

        /// <summary>
        /// Resolves to "$.key" and is used by the hidden key field that the factory creates.
        /// </summary>
        public static readonly SimplePrimitiveBinding IdBinding = new()
        {
            FieldPath = ToRootPath("key")
        };

        /// <summary>
        /// The street uses "fullText" and the location name uses "commonPlace"; only the three CAD
        /// key paths go through the jurisdiction object.
        /// </summary>
        public static readonly IAddressPrimitiveBinding AddressBinding = new AddressPrimitiveBinding
        {
            StreetFullTextPath = ToAddressPath("fullText"),
            CityPath = ToAddressPath("city"),
            StatePath = ToAddressPath("state"),
            ZipPath = ToAddressPath("zip"),
            LatitudePath = ToAddressPath("latitude"),
            LongitudePath = ToAddressPath("longitude"),
            VerifiedPath = ToAddressPath("isVerified"),
            LocationNamePath = ToAddressPath("commonPlace"),
            CadAreaKeyPath = ToJurisdictionPath("areaKey"),
            CadSectorKeyPath = ToJurisdictionPath("sectorKey"),
            CadBeatKeyPath = ToJurisdictionPath("beatKey")
        };
    }
}

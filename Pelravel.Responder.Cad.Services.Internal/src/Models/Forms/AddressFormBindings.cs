/*
 * Holds the fixed JSON-path bindings that tie the address form's fields to properties of the
 * incident address document. Every path is a location prefixed with "$.", so address properties
 * sit directly at the document root while the three CAD jurisdiction keys nest under the
 * jurisdiction object.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public static class AddressFormBindings
    {
        public const string KeyObjectName = "key";

        public const string AddressObjectName = "address";

        public const string JurisdictionObjectName = "jurisdiction";

        /// <summary>
        /// Nests under the jurisdiction object, so "areaKey" becomes "$.jurisdiction.areaKey".
        /// </summary>
        private static string ToJurisdictionPath(string subPath)
        {
            return ToRootPath($"{JurisdictionObjectName}.{subPath}");
        }

        /// <summary>
        /// Address properties are not nested under AddressObjectName; "city" simply becomes
        /// "$.city".
        /// </summary>
        private static string ToAddressPath(string subPath)
        {
            return ToRootPath(subPath);
        }

        private static string ToRootPath(string location)
        {
            return $"$.{location}";
        }

        /// <summary>
        /// Resolves to "$.key" and is the binding the factory gives the hidden id field.
        /// </summary>
        public static readonly SimplePrimitiveBinding IdBinding = new()
        {
            FieldPath = ToRootPath(KeyObjectName)
        };

        public static readonly IAddressPrimitiveBinding AddressBinding = new AddressPrimitiveBinding()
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

/*
 * Names the vehicle form's sections and fields and builds one shared binding per field, pointing
 * at a JSON-path-style location in the form data. Two roots are used: involvement-level values
 * (role keys and the record key) sit directly under the first list item, "$.vehicles[0]".
 * Descriptive vehicle details sit one level deeper under "$.vehicles[0].vehicle". For example,
 * LicensePlateBinding resolves to "$.vehicles[0].vehicle.licensePlate" and VehicleRoleBinding to
 * "$.vehicles[0].roleKeys". Choice bindings also name which code attribute is stored: "id" for
 * most tables, "code" for the vehicle make.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public static class VehicleFormBindings
    {
        public const string VehicleSectionName = "vehicle";
        /// <summary>
        /// Only the first element of the vehicles list is ever addressed by these bindings.
        /// </summary>
        public const string VehicleListItemPath = "vehicles[0]";
        /// <summary>
        /// Allowed as a const because every interpolated part is itself a constant string.
        /// </summary>
        public const string VehicleSectionPath = $"{VehicleListItemPath}.vehicle";
        public const string VehicleInfoSectionName = "vehicleInfo";

        public const string VehicleMakeFieldName = "makeAlias";
        public const string VehiclePrimaryColorFieldName = "primaryColorKey";
        public const string VehicleStyleFieldName = "styleKey";
        public const string VehicleRoleFieldName = "roleKeys";
        public const string VehicleVinFieldName = "vin";
        public const string VehicleOwnerFieldName = "owner";
        public const string VehicleAdditionalDetailsFieldName = "comment";
        public const string VehicleIdFieldName = "key";

        public const string LicensePlateFieldName = "licensePlate";
        public const string LicensePlateTypeFieldName = "licenseTypeKey";
        public const string LicensePlateStateFieldName = "licenseStateKey";
        public const string LicenseExpirationFieldName = "licenseExpiration";

        /// <summary>
        /// Prefixes the root marker and list item, giving paths for values stored on the
        /// involvement rather than on the vehicle.
        /// </summary>
        private static string ToInvolvedPath(string location) => $"$.{VehicleListItemPath}.{location}";
        /// <summary>
        /// Prefixes the nested vehicle object, giving paths for descriptive details.
        /// </summary>
        private static string ToVehicleDetailsPath(string location) => $"$.{VehicleSectionPath}.{location}";

        public static readonly SimplePrimitiveBinding LicensePlateBinding = new()
        {
            FieldPath = ToVehicleDetailsPath(LicensePlateFieldName)
        };

        public static readonly ChoicePrimitiveBinding LicensePlateTypeBinding = new()
        {
            CodeBinding = "id",
            FieldPath = ToVehicleDetailsPath(LicensePlateTypeFieldName)
        };

        public static readonly ChoicePrimitiveBinding LicensePlateStateBinding = new()
        {
            CodeBinding = "id",
            FieldPath = ToVehicleDetailsPath(LicensePlateStateFieldName)
        };

        public static readonly SimplePrimitiveBinding LicenseExpirationBinding = new()
        {
            FieldPath = ToVehicleDetailsPath(LicenseExpirationFieldName)
        };

        /// <summary>
        /// Unlike the other choice bindings, the make is stored by its "code" attribute rather than
        /// "id".
        /// </summary>
        public static readonly ChoicePrimitiveBinding VehicleMakeBinding = new()
        {
            CodeBinding = "code",
            FieldPath = ToVehicleDetailsPath(VehicleMakeFieldName)
        };

        public static readonly ChoicePrimitiveBinding VehiclePrimaryColorBinding = new()
        {
            CodeBinding = "id",
            FieldPath = ToVehicleDetailsPath(VehiclePrimaryColorFieldName)
        };

        public static readonly ChoicePrimitiveBinding VehicleStyleBinding = new()
        {
            CodeBinding = "id",
            FieldPath = ToVehicleDetailsPath(VehicleStyleFieldName)
        };

        /// <summary>
        /// Role keys belong to the involvement, so this path skips the nested vehicle object.
        /// </summary>
        public static readonly ChoicePrimitiveBinding VehicleRoleBinding = new()
        {
            CodeBinding = "id",
            FieldPath = ToInvolvedPath(VehicleRoleFieldName)
        };

        /// <summary>
        /// The record key also lives on the involvement level.
        /// </summary>
        public static readonly SimplePrimitiveBinding VehicleIdBinding = new()
        {
            FieldPath = ToInvolvedPath(VehicleIdFieldName)
        };

        public static readonly SimplePrimitiveBinding VehicleVinBinding = new()
        {
            FieldPath = ToVehicleDetailsPath(VehicleVinFieldName)
        };

        public static readonly SimplePrimitiveBinding VehicleOwnerBinding = new()
        {
            FieldPath = ToVehicleDetailsPath(VehicleOwnerFieldName)
        };

        public static readonly SimplePrimitiveBinding VehicleAdditionalDetailsBinding = new()
        {
            FieldPath = ToVehicleDetailsPath(VehicleAdditionalDetailsFieldName)
        };
    }
}

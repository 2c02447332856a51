/*
 * Holds the field names and bindings that place the vehicle form's fields inside a create-incident
 * payload. Two path roots are used. The involvement's own fields, the key and the roles, sit
 * directly on "$.vehicles[0]", while the descriptive vehicle details sit one level deeper under
 * its "vehicle" object.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class VehicleFormBindings
{
	public const string VehicleSectionName = "vehicle";
	
	/// <summary>
	/// Index 0 is fixed because the vehicle form builds a request that holds exactly one vehicle.
	/// </summary>
	public const string VehicleListItemPath = "vehicles[0]";
	
	public const string VehicleSectionPath = $"{VehicleListItemPath}.{VehicleSectionName}";
	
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
	/// ToInvolvedPath("key") yields "$.vehicles[0].key", while ToVehicleDetailsPath("vin") yields
	/// "$.vehicles[0].vehicle.vin". Picking the wrong helper moves a field to the other level.
	/// </summary>
	private static string ToInvolvedPath(string location)
	{
		return $"$.{VehicleListItemPath}.{location}";
	}
	
	private static string ToVehicleDetailsPath(string location)
	{
		return $"$.{VehicleSectionPath}.{location}";
	}


	/// <summary>
	/// All license fields, expiration included, live under the vehicle details object.
	/// </summary>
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
	/// The make binds through the code's "code" property, whereas every other choice binding in
	/// this class uses "id".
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
	/// Roles are bound on the involved entry rather than on the vehicle details, and the field name
	/// is plural.
	/// </summary>
	public static readonly ChoicePrimitiveBinding VehicleRoleBinding = new()
	{
		CodeBinding = "id",
		FieldPath = ToInvolvedPath(VehicleRoleFieldName)
	};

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

/*
 * Defines the field names and the "$."-rooted binding paths that map the unit status form's fields
 * onto the exchanged data. Paths are built by joining strings, and location and destination share
 * one address builder, so the two differ only in their leading name.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class UnitStatusFormBindings
{
	public const string StatusFieldName = "statusKey";
	public const string AdditionalInfoRecordName = "additionalInfo";
	public const string CommentFieldName = "comment";
	public const string LocationFieldName = "location";
	public const string DestinationFieldName = "destination";
	public const string OdometerFieldName = "odometer";
	public const string DispositionsFieldName = "dispositions";
	public const string DispositionFieldName = "cadDispositionKey";
	public const string DispositionCommentFieldName = "comment";
	public const string JurisdictionObjectName = "jurisdiction";
	
	/// <summary>
	/// Each address part becomes a sub-path of the given field, and the three jurisdiction keys sit
	/// one level deeper; for "location" this gives CityPath "$.location.city" and CadAreaKeyPath
	/// "$.location.jurisdiction.areaKey".
	/// </summary>
	private static AddressPrimitiveBinding AddressBinding(string addressFieldName)
	{
		return new()
		{
			StreetFullTextPath = ToSubFieldPath(addressFieldName, "fullText"),
			CityPath = ToSubFieldPath(addressFieldName, "city"),
			StatePath = ToSubFieldPath(addressFieldName, "state"),
			ZipPath = ToSubFieldPath(addressFieldName, "zip"),
			LatitudePath = ToSubFieldPath(addressFieldName, "latitude"),
			LongitudePath = ToSubFieldPath(addressFieldName, "longitude"),
			VerifiedPath = ToSubFieldPath(addressFieldName, "isVerified"),
			LocationNamePath = ToSubFieldPath(addressFieldName, "commonPlace"),
			CadAreaKeyPath = ToJurisdictionSubFieldPath(addressFieldName, "areaKey"),
			CadSectorKeyPath = ToJurisdictionSubFieldPath(addressFieldName, "sectorKey"),
			CadBeatKeyPath = ToJurisdictionSubFieldPath(addressFieldName, "beatKey")
		};
	}

	/// <summary>
	/// These helpers compose left to right, so ToJurisdictionSubFieldPath("destination", "beatKey")
	/// yields "$.destination.jurisdiction.beatKey".
	/// </summary>
	private static string ToJurisdictionSubFieldPath(string fieldName, string jurisdictionFieldName) => ToSubFieldPath(fieldName, JurisdictionObjectName) + "." + jurisdictionFieldName;
	private static string ToSubFieldPath(string fieldName, string subFieldName) => ToFieldPath(fieldName) + "." + subFieldName;
	private static string ToFieldPath(string fieldName) => "$." + fieldName;
	
	public static readonly ChoicePrimitiveBinding StatusBinding = new()
	{
		FieldPath = ToFieldPath(StatusFieldName),
		CodeBinding = "id"
	};

	public static readonly SimplePrimitiveBinding CommentBinding = new()
	{
		FieldPath = ToFieldPath(CommentFieldName)
	};

	public static readonly AddressPrimitiveBinding LocationBinding = AddressBinding(LocationFieldName);
	
	public static readonly AddressPrimitiveBinding DestinationBinding = AddressBinding(DestinationFieldName);

	public static readonly SimplePrimitiveBinding OdometerBinding = new()
	{
		FieldPath = ToFieldPath(OdometerFieldName)
	};
	
	/// <summary>
	/// Unlike the other bindings, the list contents path is the bare name, without the "$." prefix.
	/// </summary>
	public static readonly ListBinding DispositionsBinding = new()
	{
		ListContentsPath = DispositionsFieldName
	};

	public static readonly ChoicePrimitiveBinding DispositionBinding = new()
	{
		FieldPath = ToFieldPath(DispositionFieldName),
		CodeBinding = "id"
	};

	/// <summary>
	/// This resolves to "$.comment", the same text as CommentBinding. The two stay apart only
	/// because the factory places this one inside each dispositions list item and the other inside
	/// the additionalInfo record.
	/// </summary>
	public static readonly SimplePrimitiveBinding DispositionCommentBinding = new()
	{
		FieldPath = ToFieldPath(DispositionCommentFieldName)
	};
}

/*
 * Lists the master entity kinds, each with its JSON string. Person is 0, so IHasEntity's nullable
 * property is the only way to express no entity.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public enum MasterEntity
{
	[EnumMember(Value = "person")] Person,
	[EnumMember(Value = "vehicle")] Vehicle,
	[EnumMember(Value = "organization")] Organization,
	[EnumMember(Value = "incident")] Incident,
	[EnumMember(Value = "property")] Property,
	[EnumMember(Value = "location")] Location,
	[EnumMember(Value = "narrative")] Narrative,
	[EnumMember(Value = "note")] Note
}

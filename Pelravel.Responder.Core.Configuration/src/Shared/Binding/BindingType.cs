/*
 * Lists the two binding types; they have no EnumMember attributes, so they carry no separate JSON
 * spelling.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

public enum BindingType
{
	Data,
	Entity
}

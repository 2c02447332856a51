/*
 * Marks a binding spec: the JSON paths that tie a field to its data or its entity. Every binding
 * interface derives from it, and bound field specs take their binding types through it.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

public interface IBinding
{
}

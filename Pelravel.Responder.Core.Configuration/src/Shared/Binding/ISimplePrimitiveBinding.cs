/*
 * Declares the simplest binding, a single required FieldPath, which the choice and comment
 * bindings extend.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// Represents a binding to a simple primitive field which binds
/// to a single data path.
/// </summary>
public interface ISimplePrimitiveBinding : IBinding
{
	string FieldPath { get; }
}

/*
 * Narrows calculated values to those that produce primitive values, and adds an overwrite policy.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

/// <summary>
/// Denotes a calculated value that produces a primitive value (as opposed to a record or list value)
/// and needs to specify whether it is allowed to overwrite its target field's value.
/// </summary>
public interface IPrimitiveCalculatedValueSpec : ICalculatedValueSpec
{
	/// <summary>
	/// This interface carries no converter of its own; its implementations are resolved through the
	/// "type" converter on ICalculatedValueSpec.
	/// </summary>
	CalculatedValueOverwrite Overwrite { get; }
}

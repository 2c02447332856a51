/*
 * Binds a range with a required ExactOrMinPath and a nullable MaxPath.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// Represents a binding to a range (e.g. height range) field, which binds
/// to minimum (or exact value) and maximum paths.  (Maximum is optional as
/// some agencies use "exact height" single fields for range ones.)
/// </summary>
public interface IRangePrimitiveBinding : IBinding
{
	string ExactOrMinPath { get; }
	string? MaxPath { get; }

	/// <summary>
	/// HasMaxPath lets callers ask about the maximum instead of testing MaxPath for null
	/// themselves; each implementation supplies the answer.
	/// </summary>
	bool HasMaxPath();
}

/*
 * Extends the simple binding, keeping its required FieldPath, and adds two nullable paths beside
 * it.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// Represents a binding to a comment field, which optionally
/// binds to "is priority" and "when entered" properties.
/// </summary>
public interface ICommentPrimitiveBinding : ISimplePrimitiveBinding
{
	string? IsPriorityPath { get; }
	string? WhenEnteredPath { get; }
}

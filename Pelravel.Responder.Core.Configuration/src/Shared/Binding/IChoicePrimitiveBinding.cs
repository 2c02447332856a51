/*
 * Extends the simple binding, so FieldPath stays required while the code binding may be null.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// Represents a binding to a choice (or a multi-select choice) field, which
/// can optionally bind to a code property as well as a field path.
/// </summary>
public interface IChoicePrimitiveBinding : ISimplePrimitiveBinding
{
	string? CodeBinding { get; }
}

/*
 * Derives from IBinding directly rather than from the simple binding, so it has no FieldPath, only
 * two required coordinate paths.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

/// <summary>
/// Represents a binding to a location field, which binds
/// to latitiude and longitude components.
/// </summary>
public interface ILocationPrimitiveBinding : IBinding
{
	string LatitudePath { get; }
	string LongitudePath { get; }
}

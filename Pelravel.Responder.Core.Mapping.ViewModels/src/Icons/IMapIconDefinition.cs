/*
 * The base of every map icon kind, holding only the drawn size.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public interface IMapIconDefinition
{
    double IconSize { get; }
}

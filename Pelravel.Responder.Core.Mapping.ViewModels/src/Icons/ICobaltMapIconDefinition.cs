/*
 * An icon chosen by name, which also carries the shared size.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public interface ICobaltMapIconDefinition : IMapIconDefinition
{
    string IconName { get; }
}

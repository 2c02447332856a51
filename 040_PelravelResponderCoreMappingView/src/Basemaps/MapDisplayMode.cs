/*
 * Map colour scheme used to pick basemaps; None is the default value.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public enum MapDisplayMode
{
    None,
    Light,
    Dark
}

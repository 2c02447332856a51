/*
 * Map colour scheme used to pick basemaps; None is the default value, and Both marks a basemap
 * offered in either scheme.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public enum MapDisplayMode
{
    None,
    Light,
    Dark,
    Both
}

/*
 * Two anchoring options for an icon, each pinned to an explicit number.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public enum MapIconPlacement
{
    Center = 0,

    Bottom = 1
}

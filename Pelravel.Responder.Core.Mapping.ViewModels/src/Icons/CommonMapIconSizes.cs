/*
 * Standard values that IMapIconDefinition.IconSize implementations can draw on.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Icons;

public static class CommonMapIconSizes
{
    public const double DefaultIconSize = 56;

    public const double SmallIconSize = 44;
}

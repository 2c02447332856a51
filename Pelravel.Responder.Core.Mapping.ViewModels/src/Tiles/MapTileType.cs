namespace Pelravel.Responder.Core.Mapping.ViewModels.Tiles;

/// <summary>
/// The type of map tiles being viewed.
/// </summary>
public enum MapTileType
{
    /// <summary>
    /// The map tile type is not recognized.
    /// </summary>
    Unknown,

    /// <summary>
    /// The map tile type is "street".
    /// </summary>
    Street,

    /// <summary>
    /// The map tile type is "imagery".
    /// </summary>
    Imagery,
}

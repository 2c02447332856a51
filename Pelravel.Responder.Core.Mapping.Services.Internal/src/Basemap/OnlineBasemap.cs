/*
 * Wraps a config service basemap record, copying its name, EsriId and thumbnail and exposing the
 * whole record as FullDto.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;

public class OnlineBasemap : Basemap, IOnlineBasemap
{
    public OnlineBasemap(BasemapDto dto, bool isSupported)
    {
        FullDto = dto;
        DisplayName = dto.Name;
        EsriId = dto.EsriId;
        ThumbnailUrl = dto.ThumbnailUrl;
        FullDto = dto;
        IsSupported = isSupported;
    }

    public BasemapDto FullDto { get; }
}

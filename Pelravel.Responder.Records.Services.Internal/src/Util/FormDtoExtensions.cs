using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Records.Services.Internal.Repositories.Upgrades;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class FormDtoExtensions
{
    public static string GetFormName(this Form formDto)
    {
        return formDto.Meta.FormName!;
    }

    public static GeoCoordinate ToLocationValue(this CreatedLocation dtoLocation)
    {
        return new GeoCoordinate(dtoLocation.Latitude, dtoLocation.Longitude);
    }

    /// <summary>
    /// Converts any legacy v1 'meta' properties on this form to their equivalent v2 meta properties. 
    /// </summary>
    public static void UpgradeMetaToV2(this Form formDto)
    {
        var upgrader = new MetaV1ToV2Upgrader(formDto);
        upgrader.UpgradeForm();
    }
}

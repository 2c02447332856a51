/*
 * Wraps one Address DTO for an incident location, exposing its fields through locked getters and
 * deriving two values on each update: a coordinate parsed from the latitude and longitude strings,
 * and a display text. Both are recomputed only in UpdateFromDto, which the constructor also calls,
 * so they are rebuilt whenever the DTO is replaced.
 */
using System.Globalization;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentLocationAddress : BaseIncidentSubModel, ICadIncidentLocationAddress
{
    /// <summary>
    /// Null unless both coordinates parsed.
    /// </summary>
    private GeoCoordinate? _location;
    /// <summary>
    /// Most getters read straight from this DTO, so they reflect whichever DTO was stored last.
    /// </summary>
    private Address _addressDto;
    private string _displayText;

    public CadIncidentLocationAddress(
        ICadIncidentInternal incident,
        Address addressDto,
        ICadUpdateContext updateContext
    )
        : base(incident)
    {
        UpdateFromDto(addressDto, updateContext);
    }

    public void UpdateFromDto(Address addressDto, ICadUpdateContext updateContext)
    {
        _addressDto = addressDto;

        // Invariant culture with NumberStyles.Float accepts a decimal point and an exponent but no
        // thousands separator: "-122.33" parses, while "-122,33" or a null string fails.
        var hasLon = double.TryParse(
            _addressDto.Longitude,
            NumberStyles.Float,
            CultureInfo.InvariantCulture,
            out var lon
        );
        var hasLat = double.TryParse(
            _addressDto.Latitude,
            NumberStyles.Float,
            CultureInfo.InvariantCulture,
            out var lat
        );
        // Both parts must parse. GeoCoordinate takes latitude first, so Latitude 47.61 and
        // Longitude -122.33 give GeoCoordinate(47.61, -122.33); the values are not range-checked
        // here.
        _location = hasLon && hasLat ? new GeoCoordinate(lat, lon) : null;

        _displayText = CreateDisplayText(updateContext);
    }

    public string? FullText
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.FullText;
        }
    }

    public string? Description
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.Description;
        }
    }

    public string? Floor
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.Floor;
        }
    }

    public string? Building
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.Building;
        }
    }

    public string? CrossStreet
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.CrossStreet;
        }
    }

    public bool IsVerified
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.IsVerified;
        }
    }

    public GeoCoordinate? Location
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _location;
        }
    }

    public string DisplayText
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _displayText;
        }
    }

    public string? State
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.State;
        }
    }

    public string? City
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.City;
        }
    }

    public string? Zip
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.Zip;
        }
    }

    public string? CommonPlace
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _addressDto.CommonPlace;
        }
    }

    public Address GetDto()
    {
        using var _ = Lock.EnterScope();

        return _addressDto;
    }

    /// <summary>
    /// Searches the precomputed display text through the locked getter.
    /// </summary>
    public bool ContainsText(string textFilter) => FilterUtil.ContainsFilterText(DisplayText, textFilter);

    private string CreateDisplayText(ICadUpdateContext updateContext)
    {
        var fullText = _addressDto.FullText;
        var city = _addressDto.City;
        var commonPlace = _addressDto.CommonPlace;

        // Joins in the order full text, common place, city, with ", " as the separator.
        return TextUtil.ConcatenateWithSeparator(", ", fullText, commonPlace, city);
    }
}

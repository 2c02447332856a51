/*
 * Wraps an Address DTO for one incident location, exposing its fields through locked getters and
 * deriving a map coordinate and a display text from it. The DTO is replaced as a whole on each
 * update, so every getter reflects the latest DTO. The coordinate and display text are recomputed
 * on every update.
 */
using System.Globalization;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentLocationAddress : BaseIncidentSubModel,
    ICadIncidentLocationAddress,
    IFilterable
{
    public CadIncidentLocationAddress(ICadIncidentInternal incident, Address addressDto, ICadUpdateContext updateContext)
        : base(incident)
    {
        // The DTO is dereferenced immediately, so a null Address fails construction.
        UpdateFromDto(addressDto, updateContext);
    }

    private Address _addressDto;
    private string _displayText;

    public void UpdateFromDto(Address addressDto, ICadUpdateContext updateContext)
    {
        _addressDto = addressDto;
        // Both strings must parse as double, or Location is null, and Latitude is not parsed at
        // all once Longitude fails. For example, Longitude "-122.5" and Latitude "47.6" give
        // GeoCoordinate(47.6, -122.5), with latitude first.
        _location = double.TryParse(_addressDto.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) && double.TryParse(_addressDto.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
            ? new GeoCoordinate(lat, lon)
            : null;
        _displayText = CreateDisplayText(updateContext);
    }

    public string FullText
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.FullText;
            }
        }
    }

    public string Description
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.Description;
            }
        }
    }

    public string Floor
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.Floor;
            }
        }
    }

    public string Building
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.Building;
            }
        }
    }

    public string CrossStreet
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.CrossStreet;
            }
        }
    }

    public bool IsVerified
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.IsVerified;
            }
        }
    }

    private GeoCoordinate? _location;

    public GeoCoordinate? Location
    {
        get
        {
            lock (Lock)
            {
                return _location;
            }
        }
    }
    
    public string DisplayText
    {
        get
        {
            lock (Lock)
            {
                return _displayText;
            }
        }
    }

    public Address GetDto()
    {
        lock (Lock)
        {
            return _addressDto;
        }
    }

    public bool ContainsText(string textFilter)
    {
        // Filters against the composed display text, not the individual DTO fields.
        return FilterUtil.ContainsFilterText(DisplayText, textFilter);
    }

    private string CreateDisplayText(ICadUpdateContext updateContext)
    {
        var streetAddress = _addressDto.FullText;
        var city = _addressDto.City;
        var commonPlace = _addressDto.CommonPlace;

        // The parts go in the order street text, common place, then city, joined by a comma and a
        // space through TextUtil.
        return TextUtil.ConcatenateWithSeparator(", ", streetAddress, commonPlace, city);
    }
}

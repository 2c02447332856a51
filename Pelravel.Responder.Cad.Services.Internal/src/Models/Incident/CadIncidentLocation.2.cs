/*
 * Wraps an incident's streamed location record so that it can be read from other threads. The
 * location keeps the record and its key, and owns an address sub-model and a jurisdiction
 * sub-model. Both are built from the record's Address part and later refreshed from it. The
 * address keeps the raw address record and works out a coordinate from its latitude and longitude
 * strings, while the jurisdiction copies out the beat, area and sector keys. Getters read under
 * the Lock inherited from the base sub-model, and a text filter on the location is answered from
 * the address's full text.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using Core.GatewayClients.Generated.Streaming;
using Infrastructure.LocationServices.Location;
using Infrastructure.Util.Filtering;
using Cad.Services.Models.Incident;
using System.Globalization;

public class CadIncidentLocation : BaseIncidentSubModel, ICadIncidentLocation
{
    /// <summary>
    /// Created once in the constructor and refreshed in place by UpdateFromAddressDto, so Address
    /// and Jurisdiction always return the same objects.
    /// </summary>
    private readonly CadIncidentLocationAddress _address;
    private readonly CadIncidentLocationJurisdiction _jurisdiction;

    public CadIncidentLocation(
        ICadIncidentInternal parent,
        Location dto,
        ICadUpdateContext updateContext) : base(parent)
    {
        _dto = dto;
        // Key is taken once from the first record; later calls to UpdateFromDto do not change it.
        Key = dto.Key;
        _address = new CadIncidentLocationAddress(parent, dto.Address, updateContext);
        _jurisdiction = new CadIncidentLocationJurisdiction(parent, dto.Address, updateContext);
    }

    public string Key { get; }
    public ICadIncidentLocationAddress Address
    {
        get
        {
            lock (Lock)
            {
                return _address;
            }
        }
    }

    public ICadIncidentLocationJurisdiction Jurisdiction
    {
        get
        {
            lock (Lock)
            {
                return _jurisdiction;
            }
        }
    }
    
    private Location _dto;

    public Location GetDto()
    {
        lock (Lock)
        {
            return _dto;
        }
    }

    /// <summary>
    /// Stores the new record for GetDto, then refreshes the address first and the jurisdiction
    /// second from the same Address part.
    /// </summary>
    public void UpdateFromDto(Location dto, ICadUpdateContext updateContext)
    {
        _dto = dto;
        UpdateFromAddressDto(dto.Address, updateContext);
    }
    
    public void UpdateFromAddressDto(Address dto, ICadUpdateContext updateContext)
    {
        _address.UpdateFromDto(dto, updateContext);
        _jurisdiction.UpdateFromDto(dto, updateContext);
    }

    public bool ContainsText(string textFilter)
    {
        // Only the address's full text is searched; jurisdiction keys are not matched.
        return Address?.ContainsText(textFilter) ?? false;
    }
}

public class CadIncidentLocationAddress : BaseIncidentSubModel, ICadIncidentLocationAddress
{
    public CadIncidentLocationAddress(
        ICadIncidentInternal incident,
        Address addressDto,
        ICadUpdateContext updateContext) : base(incident)
    {
        UpdateFromDto(addressDto, updateContext);
    }

    public void UpdateFromDto(Address addressDto, ICadUpdateContext updateContext)
    {
        // The raw record is kept for the string getters, and the coordinate is worked out from it
        // on every update, not when Location is read.
        _addressDto = addressDto;
        
        // Invariant culture with Float style accepts a point decimal, a sign and an exponent, so
        // "-3.25e1" gives -32.5, while "12,5" or a null string fails to parse.
        var lonSuccess = double.TryParse(_addressDto.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lon);
        var latSuccess = double.TryParse(_addressDto.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat);
        
        // Both strings must parse, or there is no coordinate. GeoCoordinate takes latitude first,
        // so longitude "151.2" and latitude "-33.9" give (-33.9, 151.2).
        _location = lonSuccess && latSuccess ? new GeoCoordinate(lat, lon) : (GeoCoordinate?)null;
    }

    private GeoCoordinate? _location;

    private Address _addressDto;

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

    public string CommonPlace
    {
        get
        {
            lock (Lock)
            {
                return _addressDto.CommonPlace;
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
        // Goes through FullText, so the address record is read under Lock.
        return FilterUtil.ContainsFilterText(FullText, textFilter);
    }
}

public class CadIncidentLocationJurisdiction : BaseIncidentSubModel, ICadIncidentLocationJurisdiction
{
    public CadIncidentLocationJurisdiction(
        ICadIncidentInternal incident,
        Address addressDto,
        ICadUpdateContext context) : base(incident)
    {
        UpdateFromDto(addressDto, context);
    }

    public void UpdateFromDto(Address addressDto, ICadUpdateContext context)
    {
        // A missing Jurisdiction sets all three keys to null, so keys from an earlier record are
        // never kept.
        _beatKey = addressDto.Jurisdiction?.BeatKey;
        _areaKey = addressDto.Jurisdiction?.AreaKey;
        _sectorKey = addressDto.Jurisdiction?.SectorKey;
    }

    private string _beatKey;
    private string _areaKey;
    private string _sectorKey;

    public string BeatKey
    {
        get
        {
            lock (Lock)
            {
                return _beatKey;
            }
        }
    }

    public string AreaKey
    {
        get
        {
            lock (Lock)
            {
                return _areaKey;
            }
        }
    }

    public string SectorKey
    {
        get
        {
            lock (Lock)
            {
                return _sectorKey;
            }
        }
    }
}

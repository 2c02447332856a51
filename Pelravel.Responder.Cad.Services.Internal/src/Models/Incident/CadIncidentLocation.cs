/*
 * Models the incident's location as an address part and a jurisdiction part, both built from the
 * same Address DTO, plus a display text derived from the two. Any update pushes the new Address
 * into both parts first and then rebuilds the display text. Text filtering searches that display
 * text.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Text;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentLocation : BaseIncidentSubModel,
    ICadIncidentLocation,
    IFilterable
{
    private readonly CadIncidentLocationAddress _address;
    private readonly CadIncidentLocationJurisdiction _jurisdiction;

    public CadIncidentLocation(
        ICadIncidentInternal parent,
        Location dto,
        ICadUpdateContext updateContext,
        ICadContextInternal context)
        : base(parent)
    {
        _dto = dto;
        Key = dto.Key;
        // The address and jurisdiction must exist before CreateDisplayText is called, because it
        // reads both.
        _address = new CadIncidentLocationAddress(parent, dto.Address, updateContext);
        _jurisdiction = new CadIncidentLocationJurisdiction(parent, dto.Address, updateContext, context);
        _displayText = CreateDisplayText(updateContext);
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

    private Location _dto;
    private string _displayText;

    public Location GetDto()
    {
        lock (Lock)
        {
            return _dto;
        }
    }

    public void UpdateFromDto(Location dto, ICadUpdateContext updateContext)
    {
        _dto = dto;
        // The Location DTO itself only supplies its Address; the Key stays as set at construction.
        UpdateFromAddressDto(dto.Address, updateContext);
    }

    public void UpdateFromAddressDto(Address dto, ICadUpdateContext updateContext)
    {
        _address.UpdateFromDto(dto, updateContext);
        _jurisdiction.UpdateFromDto(dto, updateContext);
        // The display text is rebuilt last, after both parts hold the new address; otherwise it
        // would mix old and new values.
        _displayText = CreateDisplayText(updateContext);
    }

    public bool ContainsText(string textFilter)
    {
        return FilterUtil.ContainsFilterText(DisplayText, textFilter);
    }

    private string CreateDisplayText(ICadUpdateContext updateContext)
    {
        var addressText = _address.DisplayText;

        // Reading Area forces the jurisdiction's lazy area-code lookup, so building the display
        // text always performs that lookup.
        var areaDisplayString = _jurisdiction?.Area?.DisplayString();

        var sb = new StringBuilder(addressText);

        // For example, address text "12 Main St, Springfield" and area "North" give "12 Main St,
        // Springfield (North)"; a blank or null area leaves only the address text.
        if (!string.IsNullOrWhiteSpace(areaDisplayString))
        {
            sb.Append($" ({areaDisplayString})");
        }

        return sb.ToString();
    }
}

/*
 * Represents one incident location as an address child and a jurisdiction child built from the
 * same Address DTO, plus a display text that combines them. An update stores the new DTO,
 * refreshes both children, then rebuilds the display text that text filtering searches.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentLocation : BaseIncidentSubModel, ICadIncidentLocation
{
    private readonly CadIncidentLocationAddress _address;
    private readonly CadIncidentLocationJurisdiction _jurisdiction;
    /// <summary>
    /// Latest Location DTO; Type and GetDto read from it, while Key stays as set at construction.
    /// </summary>
    private Location _dto;
    private string _displayText;

    public CadIncidentLocation(
        ICadIncidentInternal parent,
        Location dto,
        ICadUpdateContext updateContext,
        ICadContextInternal context
    )
        : base(parent)
    {
        _dto = dto;

        Key = dto.Key;
        // Both children share the parent incident and get the same Address, so address and
        // jurisdiction describe the same DTO.
        _address = new CadIncidentLocationAddress(
            parent,
            dto.Address,
            updateContext
        );
        _jurisdiction = new CadIncidentLocationJurisdiction(
            parent,
            dto.Address,
            updateContext,
            context
        );
        // Must run after both children exist, since it reads their display text and area.
        _displayText = CreateDisplayText(updateContext);
    }

    public string Key { get; }

    public string Type
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _dto.Type;
        }
    }

    public ICadIncidentLocationAddress Address
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _address;
        }
    }

    public ICadIncidentLocationJurisdiction Jurisdiction
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _jurisdiction;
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

    public Location GetDto()
    {
        using var _ = Lock.EnterScope();

        return _dto;
    }

    public void UpdateFromDto(Location dto, ICadUpdateContext updateContext)
    {
        _dto = dto;
        UpdateFromAddressDto(dto.Address, updateContext);
    }

    /// <summary>
    /// The children update before the display text is rebuilt; reversing the order would leave the
    /// text describing the previous address.
    /// </summary>
    public void UpdateFromAddressDto(Address dto, ICadUpdateContext updateContext)
    {
        _address.UpdateFromDto(dto, updateContext);
        _jurisdiction.UpdateFromDto(dto, updateContext);
        _displayText = CreateDisplayText(updateContext);
    }

    public bool ContainsText(string textFilter) => FilterUtil.ContainsFilterText(DisplayText, textFilter);

    private string CreateDisplayText(ICadUpdateContext updateContext)
    {
        var locationText = _address.DisplayText;
        // Reading Area resolves the jurisdiction's lazy area code, so the area lookup happens on
        // every construction and address update rather than on first display.
        var area = _jurisdiction?.Area?.DisplayString();

        var displayBuilder = new System.Text.StringBuilder(locationText);

        // For example, address text 12 Main St with area North gives 12 Main St (North); a blank
        // area adds nothing.
        if (!string.IsNullOrWhiteSpace(area))
            displayBuilder.Append($" ({area})");

        return displayBuilder.ToString();
    }
}

/*
 * Holds one unit assigned to the incident, copied from a UnitFeed together with a status supplied
 * by the caller. The constructor and Update both go through UpdateUnsafe, which overwrites every
 * feed-derived property and rebuilds the assigned personnel from their handles. IsPrimary is set
 * only through UpdateIsPrimary, and feed updates never touch it.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentUnit : BaseIncidentSubModel, ICadIncidentUnit
{
    private UnitFeed _unitFeed;

    public CadIncidentUnit(
        ICadIncidentInternal incident,
        UnitFeed unitFeed,
        CadIncidentUnitStatus status)
        : base(incident)
    {
        UpdateUnsafe(unitFeed, status);
    }
    
    public string? Key { get; private set; }
    
    public string? AgencyAlias { get; private set; }
    public string? CallSign { get; private set; }
    public IReadOnlyCollection<ICadPersonnel>? AssignedPersonnel { get; private set; }
    /// <summary>
    /// Update accepts a null status and stores it as it is.
    /// </summary>
    public CadIncidentUnitStatus Status { get; private set; }
    public bool IsPrimary { get; private set; }
    public DateTimeOffset? LastUpdatedTime { get; private set; }
    
    public void UpdateIsPrimary(bool isPrimary, ICadUpdateContext context)
    {
        IsPrimary = isPrimary;
    }

    public void Update(UnitFeed unitFeed, CadIncidentUnitStatus status, ICadUpdateContext context)
    {
        UpdateUnsafe(unitFeed, status);
    }

    private void UpdateUnsafe(UnitFeed unitFeed, CadIncidentUnitStatus status)
    {
        _unitFeed = unitFeed;
        Key = _unitFeed.Key;
        AgencyAlias = _unitFeed.AgencyAlias;
        CallSign = _unitFeed.CallSign;
        // Builds a fresh personnel list on each update by converting every handle with
        // CadPersonnel.FromHandle.
        AssignedPersonnel = _unitFeed.AssignedPersonnel
            .ToNonNull()
            .Select(CadPersonnel.FromHandle)
            .ToList();
        Status = status;
        // Records when the feed declared the status, not when this update ran.
        LastUpdatedTime = unitFeed.WhenStatusDeclared;
    }
}

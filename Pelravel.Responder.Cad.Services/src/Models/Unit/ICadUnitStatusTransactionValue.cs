/*
 * Describes one unit status change as a unit transaction: the status being left, the status being
 * entered, and the update information sent with it. It also holds the incident the status is tied
 * to, which may be absent when no incident applies. The base transaction value supplies the unit
 * that is changing, so all four properties plus the unit describe the whole change.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitStatusTransactionValue : ICadUnitTransactionValue
{
    /// <summary>
    /// The Incident the set status is tied to, if one exists 
    /// </summary>
    public ICadIncident AssignedIncident { get; }
    
    /// <summary>
    /// The former UnitStatus that this transaction value is changing
    /// </summary>
    public ICategorizedUnitStatus FromStatus { get; }

    /// <summary>
    /// The new UnitStatus that this transaction value is representing
    /// </summary>
    public ICategorizedUnitStatus ToStatus { get; }

    /// <summary>
    /// The information about the update taken from the TrustedAgency Configurations
    /// </summary>
    public UnitStatusUpdate UpdateInfo { get; }
}

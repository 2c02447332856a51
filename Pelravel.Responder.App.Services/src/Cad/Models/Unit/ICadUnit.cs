/*
 * Contract for a responding unit that joins the shared entity, summary, subscription, location and
 * filter contracts. It holds identity, status codes with the next status, the last comment, area
 * keys, assigned incidents, and capabilities, equipment and personnel. IsAssignedWithCurrent is
 * the only settable member, so code outside the model can mark it.
 */
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnit : ICadSummarisedEntity, ICadEntity, ICadSubscribable, ICadLocationEntity, IFilterable
{
    string AgencyKey { get; }
    string UnitId { get; }
    string CallSign { get; }
    string Description { get; }
    string ETag { get; }
    
    // Current unit status
    Code Status { get; }
    // The status category, for recording the current status type (On-Duty / Off-Duty)
    Code StatusCategory { get; }
    // The Agency Key, for setting the agency the unit belongs
    Code Agency { get; }
    // The possible next status
    ICategorizedUnitStatus NextStatus { get; }
    
    DateTimeOffset? WhenStatusDeclared { get; }

    /// <summary>
    /// The last comment text and its submit time form a pair; the time may be null.
    /// </summary>
    string LastUnitComment { get; }
    DateTimeOffset? WhenLastCommentSubmitted { get; }

    IReadOnlyCollection<string> AreaKeys { get; }
    bool IsCurrent { get; }

    ICadUnitAssignedIncidents AssignedIncidents { get; }
    IReadOnlyCollection<ICadUnitCapability> Capabilities { get; }
    IReadOnlyCollection<ICadUnitEquipment> Equipment { get; }
    IReadOnlyCollection<ICadUnitPersonnel> Personnel { get; }

    bool IsAssignedWithCurrent { get; set; }

    string Vehicle { get; }
}

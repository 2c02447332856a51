/*
 * One unit's assignment to an incident, with call sign, agency, primary flag, status codes and
 * declared time, plus the full ICadUnit; ContentChanged announces changes to these values.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentAssignedUnit : IFilterable
{
    event EventHandler ContentChanged;
    
    bool IsPrimary { get; }
    string CallSign { get; }
    string AgencyKey { get; }
    string AgencyAlias { get; }
    DateTimeOffset? WhenStatusDeclared { get; }

    Code Status { get; }
    Code StatusCategory { get; }
    Code Agency { get; }

    ICadUnit Unit { get; }
}

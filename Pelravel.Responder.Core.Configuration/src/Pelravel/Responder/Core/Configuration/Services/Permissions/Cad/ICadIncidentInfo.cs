/*
 * Describes an incident's relation to the user and its open state for permission checks, and adds
 * these details to a log scope.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

public interface ICadIncidentInfo
{
    bool IsMyIncident { get; }
    bool IsMyAgency { get; }
    bool IsSameAgencyType { get; }
    bool IsClosed { get; }

    ILogScope AddIncidentInfoProperties(ILogScope scope);
}

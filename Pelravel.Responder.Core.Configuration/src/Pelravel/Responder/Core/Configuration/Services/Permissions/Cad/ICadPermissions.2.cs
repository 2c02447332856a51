/*
 * Describes CAD access: an overall flag, a self-initiate flag, allowed agencies keyed by string,
 * and a per-operation check that weighs agency and incident ownership.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad
{
    public interface ICadPermissions
    {
        public bool IsCadAllowed { get; }
        public bool CanSelfInitiate { get; }
        public IReadOnlyDictionary<string, CadAgency> AllowedAgencies { get; }

        bool IsOperationAvailable(CadIncidentOperation operation, bool isMyAgency, bool isMyIncident);
    }
}

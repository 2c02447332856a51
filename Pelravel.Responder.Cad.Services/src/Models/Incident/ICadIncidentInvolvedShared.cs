/*
 * Members common to involved people and vehicles: a key, a flag for local modification and role
 * codes, all readable as entity sources.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Incident
{
    public interface ICadIncidentInvolvedShared : IEntitySource
    {
        string Key { get; }
        bool IsLocalModified { get; }
        IReadOnlyCollection<Code> Roles { get; }
    }
}

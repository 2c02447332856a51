/*
 * Members common to involved people and vehicles: a key, a local-modification flag and role codes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentInvolvedShared : IEntitySource
{
    string Key { get; }
    bool IsLocalModified { get; }
    IReadOnlyCollection<Code> Roles { get; }
}

/*
 * Lists the actions a user may request on a CAD incident.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

public enum CadIncidentOperation
{
    Edit,
    Comment,
    SelfAssign
}

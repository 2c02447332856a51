/*
 * Describes one person on a unit by key, alias and two name parts, together with the capabilities
 * and equipment recorded for that person. Both lists are exposed as read-only collections, so
 * callers cannot add to or remove from them through this interface.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitPersonnel
{
    public string Key { get; }
    public string Alias { get; }
    public string FirstName { get; }
    public string SecondName { get; }
    public IReadOnlyCollection<ICadUnitCapability> Capabilities { get; }
    public IReadOnlyCollection<ICadUnitEquipment> Equipment { get; }
}

/*
 * A unit crew member with personnel code, key, alias, names and phone, and with capabilities and
 * equipment of their own, apart from the unit's.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitPersonnel
{
    Code PersonnelCode { get; }
    string Key { get; }
    string Alias { get; }
    string FirstName { get; }
    string SecondName { get; }
    string PhoneNumber { get; }
    IReadOnlyCollection<ICadUnitCapability> Capabilities { get; }
    IReadOnlyCollection<ICadUnitEquipment> Equipment { get; }
}

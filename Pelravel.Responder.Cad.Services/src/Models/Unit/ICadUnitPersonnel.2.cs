/*
 * A personnel record on a unit, with a key, an alias, two name parts and read-only collections of
 * capabilities and equipment.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitPersonnel
    {
        string Key { get; }
        string Alias { get; }
        string FirstName { get; }
        string SecondName { get; }

        IReadOnlyCollection<ICadUnitCapability> Capabilities { get; }
        IReadOnlyCollection<ICadUnitEquipment> Equipment { get; }
    }
}

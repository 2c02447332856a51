/*
 * The equipment of one member of a unit's personnel, keyed by equipment key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitPersonnelEquipments : ISubModelCollection<ICadUnitPersonnel, string, ICadUnitEquipment>;

/*
 * The equipment of a unit, keyed by equipment key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitEquipments : ISubModelCollection<ICadUnit, string, ICadUnitEquipment>;

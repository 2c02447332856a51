/*
 * The capabilities of one member of a unit's personnel, keyed by capability key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitPersonnelCapabilities : ISubModelCollection<ICadUnitPersonnel, string, ICadUnitCapability>;

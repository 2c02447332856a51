/*
 * The personnel of a unit, keyed by personnel key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitPersonnels : ISubModelCollection<ICadUnit, string, ICadUnitPersonnel>;

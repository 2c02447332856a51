/*
 * The capabilities of a unit, keyed by capability key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitCapabilities : ISubModelCollection<ICadUnit, string, ICadUnitCapability>;

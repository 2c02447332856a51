/*
 * The internal side of a CAD unit: the root entity that its capabilities, equipment, personnel
 * and assigned incidents belong to.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public interface ICadUnitInternal : ICadUnit, ICadRootEntity
{
}

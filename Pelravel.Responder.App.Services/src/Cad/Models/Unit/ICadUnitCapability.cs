/*
 * A capability given as a code and a key, with an integer quantity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitCapability
{
    Code Capability { get; }
    string CapabilityKey { get; }
    int Quantity { get; }
}

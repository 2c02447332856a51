/*
 * Describes one unit capability as a coded value, with its key and the quantity held.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitCapability
{
    public Code Capability { get; }
    
    public string CapabilityKey { get; }
    public int Quantity { get; }
}

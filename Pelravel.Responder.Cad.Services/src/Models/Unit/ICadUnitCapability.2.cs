/*
 * A unit capability: a code-table code, its key and a quantity.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitCapability
    {
        Core.Configuration.Models.Shared.CodeTable.Code Capability { get; }
        string CapabilityKey { get; }
        int Quantity { get; }
    }
}

/*
 * A calculated value spec that also carries a CalculatedValueOverwrite setting.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public interface IPrimitiveCalculatedValueSpec : ICalculatedValueSpec
    {
        CalculatedValueOverwrite Overwrite { get; }
    }
}

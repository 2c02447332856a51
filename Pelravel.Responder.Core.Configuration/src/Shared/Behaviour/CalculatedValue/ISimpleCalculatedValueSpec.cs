/*
 * A primitive calculated value that works from one source path or one fixed value (copy, lookup
 * code, to string).
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

public interface ISimpleCalculatedValueSpec : IPrimitiveCalculatedValueSpec
{
}

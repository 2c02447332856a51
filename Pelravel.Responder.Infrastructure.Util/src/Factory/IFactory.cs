/*
 * Parameterless creation contract, covariant in the produced type.
 */
namespace Pelravel.Responder.Infrastructure.Util.Factory
{
    public interface IFactory<out T>
    {
        T Create();
    }
}

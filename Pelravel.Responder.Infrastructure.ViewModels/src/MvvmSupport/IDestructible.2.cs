/*
 * Declares a single Destroy method for objects that need explicit teardown.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public interface IDestructible
    {
        void Destroy();
    }
   
}

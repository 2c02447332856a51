/*
 * Lets an object be called back once an animation has finished.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public interface IAnimateComplete
    {
        void AnimationComplete();
    }
}

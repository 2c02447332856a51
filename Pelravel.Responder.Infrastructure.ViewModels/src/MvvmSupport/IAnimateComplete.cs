/*
 * Single-method callback that tells an object an animation has completed.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IAnimateComplete
{
    void AnimationComplete();
}

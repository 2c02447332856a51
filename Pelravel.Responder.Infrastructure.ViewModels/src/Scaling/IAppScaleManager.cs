/*
 * Gives access to an AppScaleViewModel for app scaling.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Scaling
{
    public interface IAppScaleManager
    {
        AppScaleViewModel AppScale { get; }
    }
}

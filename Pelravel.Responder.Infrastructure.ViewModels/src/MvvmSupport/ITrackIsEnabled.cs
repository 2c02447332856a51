/*
 * Exposes an enabled flag that can be both read and set.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface ITrackIsEnabled
{
    bool IsEnabled { get; set; }
}

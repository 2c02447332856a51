namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface ITrackIsEnabled
{
    bool IsEnabled { get; set; }
}

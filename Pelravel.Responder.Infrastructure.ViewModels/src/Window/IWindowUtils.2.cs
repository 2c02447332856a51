namespace Pelravel.Responder.Infrastructure.ViewModels.Window;
public interface IWindowUtils
{
    void BringMainWindowToFront();
}

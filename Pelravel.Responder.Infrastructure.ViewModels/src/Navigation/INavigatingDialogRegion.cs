/*
 * A multi-view-model region bound to one dialog and closable directly.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface INavigatingDialogRegion : IMultiRegion
{
    IDialog Dialog { get; }
    void Close();
}

/*
 * A dialog showing text Content with an Icon that can close itself.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog
{
    public interface IMessageDialog : IDialog
    {
        MessageDialogIcon Icon { get; }
        string Content { get; }

        void Close();
    }
}

/*
 * Abstract base for media dialog view models, with an empty overridable close hook.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public abstract class BaseMediaDialogViewModel : ViewModelBase
{
    public virtual void OnClosed()
    {

    }
}

/*
 * Contract that the wizard dialog reads from its active page: titles, a tag, dialog type,
 * detail-bar and public-facing flags, and optional close and back commands whose null defaults
 * keep the dialog's own behaviour.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public interface IWizardItemViewModel : IViewModel, INotifyPropertyChanged
{
    string Title { get; }

    string Subtitle { get; }

    ActionCommand CloseCommand => null;

    ActionCommand GoBackCommand => null;

    bool IsPublicFacing => false;

    DialogType DialogType { get; }

    bool HasDetailBar => false;

    object Tag { get; }
}

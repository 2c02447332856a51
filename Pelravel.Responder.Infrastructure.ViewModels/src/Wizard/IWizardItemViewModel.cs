/*
 * Describes what a wizard step exposes to the hosting dialog: title texts, dialog size, optional
 * close and back overrides, display flags and a tag. The default members return null or false, so
 * a step only declares what it changes.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.ComponentModel;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public interface IWizardItemViewModel : IViewModel, INotifyPropertyChanged
{
    string            Title      { get; }
    string?           Subtitle   { get; }
    DialogType        DialogType { get; }
    ICommand?         CloseCommand  => null;
    ICommand?         GoBackCommand => null;
    bool              IsPublicFacing => false;
    bool              HasDetailBar => false;
    object?           Tag { get; }
}

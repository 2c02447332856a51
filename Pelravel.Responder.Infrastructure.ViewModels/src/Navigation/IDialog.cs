/*
 * Lifecycle contract for a dialog view model. OnShown receives the hosting IDialogRegion and the
 * navigation parameters, OnPostShown receives only the parameters, and OnClosed takes nothing. A
 * Tag links the dialog to region navigation, and CloseCommand offers closing as a bindable
 * command.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IDialog
{
    string Title { get; }
    bool IsPublicFacing { get; }

    /// <summary>
    /// When <see cref="IRegion.Navigated"/> is triggered with sender that matches this tag
    /// The popup dialog will navigate to the view model for this tag and show that view.
    /// </summary>
    object? Tag { get; }

    /// <summary>
    /// Obsolete without error set to true, so callers still compile and only get a warning at each
    /// use; the same holds for CanClose.
    /// </summary>
    [Obsolete("This might not be the correct place for this, or does the region need to throw to revert nav")]
    bool IsNavigationTarget(IDialogRegion region, NavigationParameters p);

    [Obsolete("This might not be the correct place for this")]
    bool CanClose();

    /// <summary>
    /// Only this hook receives the region, so it is the dialog's one chance to see which region
    /// hosts it.
    /// </summary>
    void OnShown(IDialogRegion region, NavigationParameters p);

    void OnPostShown(NavigationParameters p);

    void OnClosed();

    ActionCommandBase CloseCommand { get; }
}

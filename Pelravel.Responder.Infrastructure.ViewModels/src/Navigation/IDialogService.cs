/*
 * Front end for dialogs in one region. It shows dialog types with optional parameters, builds
 * message dialogs, and closes dialogs by instance, by type or by predicate, with Force and Try
 * variants.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IDialogService
{
    IDialogRegion Region { get; }

    void Show<T>() where T : IDialog;

    void Show<T>(NavigationParameters navigationParameters) where T : IDialog;

    /// <summary>
    /// Title and content are typed as object, so more than plain text can be passed; icon defaults
    /// to None and tag to null.
    /// </summary>
    void ShowMessage(object title, object content, IEnumerable<MessageDialogButton> buttons, MessageDialogIcon icon = MessageDialogIcon.None, object? tag = null);

    void Close<T>(T vm) where T : IDialog;

    void Close<T>() where T : IDialog;

    void Close<T>(Predicate<T> predicate) where T : IDialog;

    void ForceClose<T>(T vm) where T : IDialog;

    void ForceClose<T>() where T : IDialog;

    void ForceCloseAll();

    void TryCloseAll();
}

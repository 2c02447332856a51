/*
 * Holds the open dialogs of one region, with CurrentDialog as the top one or null when none is
 * open. Overload resolution matters for closing: Close(instance) infers T and binds to the
 * instance overload, while Close<TDialog>() with no argument binds to the predicate overload with
 * a null predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IDialogRegion
{
    /// <summary>
    /// Both events are nullable, so raising them needs a null-conditional invoke for the case where
    /// nothing has subscribed.
    /// </summary>
    event EventHandler<IDialog>? DialogClosed;
    event EventHandler<IDialog>? DialogOpened;

    IEnumerable<IDialog> OpenDialogs { get; }

    /// <summary>
    /// Top level dialog in this region.
    /// </summary>
    IDialog? CurrentDialog { get; }

    /// <summary>
    /// If true, there are currently dialogs to close, if false, there are no open dialogs.
    /// </summary>
    bool HasDialogs { get; }

    /// <summary>
    /// Show a dialog.
    /// </summary>
    void Show<T>(NavigationParameters param) where T : IDialog;

    /// <summary>
    /// Close all dialogs matching the predicate.
    /// If no predicate is provided, we close all dialogs that match the type.
    /// </summary>
    void Close<T>(Predicate<T>? predicate = null) where T : IDialog;

    /// <summary>
    /// Close a specific dialog.
    /// </summary>
    void Close<T>(T dialog) where T : IDialog;

    /// <summary>
    /// Closes all dialogs physically; doesn't actually navigate away from the Current dialog.
    /// </summary>
    void CloseAll();
}

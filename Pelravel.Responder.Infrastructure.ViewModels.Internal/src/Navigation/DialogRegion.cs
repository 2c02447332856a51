/*
 * Holds a stack of open dialogs, with the most recently shown or raised dialog on top. Showing a
 * type reuses an open instance when that instance accepts the parameters and brings it to the
 * front. Otherwise a new instance is resolved from the container and pushed on top. Closing either
 * asks the dialog first through CanClose, or forces the close, and runs OnClosed, Destroy, removal
 * and the DialogClosed event in that order. Every public operation asserts that it runs on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class DialogRegion : BaseViewModel, IDialogRegion
{
    private readonly IServiceProvider _services;
    private readonly IUiDispatchService _uiDispatcher;
    /// <summary>
    /// The list order is the stacking order, and the last element is the front dialog that
    /// CurrentDialog returns.
    /// </summary>
    private readonly ObservableCollection<IDialog> _openDialogs;
    /// <summary>
    /// Holds a dialog that was closed before it reached the list. OpenDialog uses it to skip adding
    /// that dialog.
    /// </summary>
    private IDialog? _closedDialog;

    public event EventHandler<IDialog>? DialogClosed;

    public event EventHandler<IDialog>? DialogOpened;

    public DialogRegion(IServiceProvider services)
    {
        _services = services;
        _uiDispatcher = services.GetRequiredService<IUiDispatchService>();
        _openDialogs = new ObservableCollection<IDialog>();
        // Any add, remove or move can change both the count and the last element, so both bound
        // properties are refreshed on every change.
        _openDialogs.CollectionChanged += (_, _) =>
        {
            RaisePropertyChanged(nameof(HasDialogs));
            RaisePropertyChanged(nameof(CurrentDialog));
        };
    }

    public IEnumerable<IDialog> OpenDialogs => _openDialogs;

    public IDialog? CurrentDialog
    {
        get
        {
            if (!HasDialogs)
            {
                return null;
            }
            return _openDialogs[^1];
        }
    }

    public bool HasDialogs => _openDialogs.Count > 0;

    public bool IsOpen<T>() where T : IDialog
    {
        return OpenDialogs.OfType<T>().Any();
    }

    public void Show<T>() where T : IDialog
    {
        Show<T>(new NavigationParameters());
    }

    public void Show<T>(NavigationParameters param) where T : IDialog
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");

        // Only the first open instance of T is checked. When that instance turns down the
        // parameters through IsNavigationTarget, a new instance is opened, even if a later
        // instance of T would accept them.
        var target = GetNavigationTarget<T>(param);
        if (target is not null)
        {
            // An existing dialog is raised before OnShown runs, and OnPostShown is not called for
            // it again.
            BringToFront(target);
            target.OnShown(this, param);
            return;
        }

        OpenDialog<T>(param);
    }

    private void OpenDialog<T>(NavigationParameters param) where T : IDialog
    {
        // Whether this returns a new instance or one shared with earlier calls depends on how T is
        // registered in the container.
        var target = _services.GetRequiredService<T>();

        // OnShown runs before the dialog is in the list. If the dialog closes itself here,
        // CloseDialog cannot find it and records it in _closedDialog.
        target.OnShown(this, param);

        // Example: a dialog calls Close during OnShown, so _closedDialog now refers to it. The
        // dialog is not added, no DialogOpened is raised, and the marker is reset to null.
        if (!Equals(_closedDialog, target))
        {
            _openDialogs.Add(target);
            DialogOpened?.Invoke(this, target);
            target.OnPostShown(param);
        }
        else
        {
            _closedDialog = null;
        }
    }

    private void BringToFront(IDialog vm)
    {
        // IndexOf returns -1 for a dialog that is not in the list, and then nothing moves. A
        // dialog that is already last also stays in place.
        var idx = _openDialogs.IndexOf(vm);
        var lastIdx = _openDialogs.Count - 1;
        if (idx >= 0 && idx != lastIdx)
        {
            _openDialogs.Move(idx, lastIdx);
        }
    }

    private IDialog? GetNavigationTarget<T>(NavigationParameters param) where T : IDialog
    {
        var searchViewModel = _openDialogs.OfType<T>().FirstOrDefault();
        if (searchViewModel is not null && searchViewModel.IsNavigationTarget(this, param))
        {
            return searchViewModel;
        }

        return null;
    }

    public void Close<T>(Predicate<T>? predicate = null) where T : IDialog
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");
        // The ToList snapshot is needed because closing removes items from _openDialogs, and
        // changing a collection while enumerating it throws.
        foreach (var dialog in _openDialogs.OfType<T>().ToList())
        {
            if (predicate is null || predicate(dialog))
            {
                TryCloseDialog(dialog);
            }
        }
    }

    public void Close<T>(T dialog) where T : IDialog
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");
        TryCloseDialog(dialog);
    }

    public void ForceClose<T>(T dialog) where T : IDialog
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");
        CloseDialog(dialog);
    }

    public void ForceClose<T>() where T : IDialog
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");
        foreach (var dialog in _openDialogs.OfType<T>().ToList())
        {
            CloseDialog(dialog);
        }
    }

    public void CloseAll()
    {
        _uiDispatcher.AssertIsRunningOnUiThread("Ensure dialog operations are dispatched to the ui thread.");
        foreach (var dialog in _openDialogs.ToList())
        {
            CloseDialog(dialog);
        }
    }

    private void TryCloseDialog(IDialog dialog)
    {
        // A dialog can veto the close by returning false here. In that case it stays open and no
        // event is raised.
        if (dialog.CanClose())
        {
            CloseDialog(dialog);
        }
    }

    /// <summary>
    /// The dialog is notified and destroyed before it leaves the list, so handlers of
    /// CollectionChanged and DialogClosed see it already torn down.
    /// </summary>
    private void CloseDialog(IDialog dialog)
    {
        dialog.OnClosed();
        if (dialog is IDestructible destructible)
        {
            destructible.Destroy();
        }

        if (_openDialogs.Contains(dialog))
        {
            _openDialogs.Remove(dialog);
        }
        else
        {
            // This branch is reached only for a dialog that was never added, such as one closed
            // during its own OnShown.
            _closedDialog = dialog;
        }

        DialogClosed?.Invoke(this, dialog);
    }
}

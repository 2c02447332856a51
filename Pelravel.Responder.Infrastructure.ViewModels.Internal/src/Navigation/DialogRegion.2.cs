/*
 * Keeps a stack of open dialog view models, resolved from the service provider, with the last item
 * on top. Show either reuses the first open dialog of the requested type when it accepts the
 * parameters and moves it to the top, or resolves and adds a new one. Closing runs OnClosed, then
 * optional destruction, then removal. Changes to the collection raise notifications for HasDialogs
 * and CurrentDialog, and the DialogOpened and DialogClosed events report additions and closes.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public class DialogRegion : ViewModelBase, IDialogRegion
    {
        private readonly IServiceProvider _services;
        private readonly IUiDispatchService _uiDispatcher;
        private readonly ObservableCollection<IDialog> _openDialogs;
        /// <summary>
        /// Holds a dialog that was closed while it was not in _openDialogs, such as one closed from
        /// inside its own OnShown. OpenDialog compares against it so that such a dialog is not
        /// added afterwards.
        /// </summary>
        private IDialog _closedDialog;

        public event EventHandler<IDialog> DialogClosed;
        public event EventHandler<IDialog> DialogOpened;

        public DialogRegion(IServiceProvider services)
        {
            _services = services;
            _uiDispatcher = _services.GetRequiredService<IUiDispatchService>();

            _openDialogs = new ObservableCollection<IDialog>();
            // Both derived properties depend only on the collection, so each add, move or remove
            // refreshes them.
            _openDialogs.CollectionChanged += (_, _) =>
            {
                RaisePropertyChanged(nameof(HasDialogs));
                RaisePropertyChanged(nameof(CurrentDialog));
            };
        }

        public IEnumerable<IDialog> OpenDialogs => _openDialogs;

        /// <summary>
        /// The last element is on top because additions append and BringToFront moves a dialog to
        /// the end.
        /// </summary>
        public IDialog CurrentDialog => HasDialogs ? _openDialogs[^1] : null;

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
            IDialog target = GetNavigationTarget<T>(param);
            if (target is not null)
            {
                BringToFront(target);
                target.OnShown(this, param);
            }
            else
            {
                OpenDialog<T>(param);
            }
        }

        private void OpenDialog<T>(NavigationParameters param) where T : IDialog
        {
            IDialog newDialog = _services.GetRequiredService<T>();
            newDialog.OnShown(this, param);

            // If OnShown closed this dialog, CloseDialog could not find it in the list and stored
            // it in _closedDialog. The dialog is then neither added nor announced, and the marker
            // is reset.
            if (!Equals(_closedDialog, newDialog))
            {
                _openDialogs.Add(newDialog);
                DialogOpened?.Invoke(this, newDialog);
                newDialog.OnPostShown(param);
            }
            else
            {
                _closedDialog = null;
            }
        }

        private void BringToFront(IDialog vm)
        {
            int idx = _openDialogs.IndexOf(vm);
            int lastIdx = _openDialogs.Count - 1;

            // Example: with [A, B, C] and vm A, idx is 0 and lastIdx is 2, so Move gives [B, C, A]
            // and A becomes CurrentDialog. A dialog that is absent (idx -1) or already last stays
            // where it is.
            if (idx >= 0 && idx != lastIdx)
            {
                _openDialogs.Move(idx, lastIdx);
            }
        }

        private IDialog GetNavigationTarget<T>(NavigationParameters param) where T : IDialog
        {
            // Only the first open dialog of type T is checked. It is reused only if
            // IsNavigationTarget accepts the parameters; otherwise null makes Show open another
            // instance.
            T dialog = _openDialogs.OfType<T>().FirstOrDefault();

            if (dialog is not null && dialog.IsNavigationTarget(this, param))
            {
                return dialog;
            }

            return null;
        }

        public void Close<T>() where T : IDialog
        {
            // The matches are copied with ToList because closing removes items from the collection
            // being enumerated.
            foreach (T dialog in _openDialogs.OfType<T>().ToList())
            {
                TryCloseDialog(dialog);
            }
        }

        public void Close<T>(T dialog) where T : IDialog
        {
            TryCloseDialog(dialog);
        }

        public void CloseAll()
        {
            // Unlike Close, this skips CanClose, so every dialog is closed even if it would
            // refuse.
            foreach (IDialog dialog in _openDialogs.ToList())
            {
                CloseDialog(dialog);
            }
        }

        private void TryCloseDialog(IDialog dialog)
        {
            if (dialog.CanClose())
            {
                CloseDialog(dialog);
            }
        }

        private void CloseDialog(IDialog dialog)
        {
            // OnClosed and Destroy both run before DialogClosed is raised, so handlers receive a
            // dialog that has already been shut down.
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
                _closedDialog = dialog;
            }

            DialogClosed?.Invoke(this, dialog);
        }
    }
}

/*
 * Menu item whose command stays disabled while its pending transaction is in progress. It
 * re-evaluates CanExecute on the UI dispatcher each time the transaction's status changes.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Editing
{
    public class EditIncidentMenuItem : MenuItemViewModel
    {
        private readonly IUiContext _uiContext;
        private readonly IPendingTransaction _transaction;

        /// <summary>
        /// Uses an always-true predicate, so only the transaction's in-progress state gates the
        /// command.
        /// </summary>
        public EditIncidentMenuItem(ILogger<EditIncidentMenuItem> logger,
                                    IUiContext uiContext,
                                    IPendingTransaction transaction,
                                    object label,
                                    Action executeAction,
                                    string icon = null)
            : this(logger, uiContext, transaction, label, executeAction, () => true, icon)
        {
        }

        /// <summary>
        /// The command can run only when the transaction is not in progress. Because of
        /// short-circuiting, canExecuteFunc is not called while the transaction is busy.
        /// </summary>
        public EditIncidentMenuItem(ILogger<EditIncidentMenuItem> logger,
                                    IUiContext uiContext,
                                    IPendingTransaction transaction,
                                    object label,
                                    Action executeAction,
                                    Func<bool> canExecuteFunc,
                                    string icon = null)
            : base(logger, label, new ActionCommand(executeAction, () => !transaction.IsInProgress && canExecuteFunc.Invoke()), icon)
        {
            _uiContext = uiContext;
            _transaction = transaction;
            // This handler keeps the item referenced from the transaction, and Destroy removes it.
            _transaction.StatusChanged += TransactionOnStatusChanged;
        }

        private void TransactionOnStatusChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                // The null check covers a dispatched callback that runs after Destroy has set
                // Command to null.
                Command?.RaiseCanExecuteChanged();
            });
        }

        public override void Destroy()
        {
            base.Destroy();

            _transaction.StatusChanged -= TransactionOnStatusChanged;

            // Clearing the command also makes any status callback still queued do nothing.
            Command = null;
        }
    }
}

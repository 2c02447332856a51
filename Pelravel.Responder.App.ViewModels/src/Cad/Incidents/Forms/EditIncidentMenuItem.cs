/*
 * Menu entry for one kind of incident edit, tied to the pending transaction that edit would start.
 * Its command can run only while that transaction is not in progress and the optional extra check
 * passes. Status changes re-evaluate the command on the UI thread.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class EditIncidentMenuItem : MenuItemViewModel
{
    private readonly IPendingTransaction _transaction;

    /// <summary>
    /// The shorter constructor uses an extra check that always returns true, so only the
    /// transaction's state gates the command.
    /// </summary>
    public EditIncidentMenuItem(
        ILogger<EditIncidentMenuItem> logger,
        IUiContext uiContext,
        IPendingTransaction transaction,
        object label,
        Action executeAction,
        string? icon = null)
        : this(logger, uiContext, transaction, label, executeAction, () => true, icon)
    {
    }

    public EditIncidentMenuItem(
        ILogger<EditIncidentMenuItem> logger,
        IUiContext uiContext,
        IPendingTransaction transaction,
        object label,
        Action executeAction,
        Func<bool> canExecuteFunc,
        string? icon = null)
        : base(logger, uiContext, label, icon: icon)
    {
        // The label is added as a "cadEditAction" scope property, so the logged user action
        // records which edit was chosen. The transaction is checked first, and canExecuteFunc runs
        // only when the transaction is idle.
        Command = CreateCommand(UserAction.EditIncidentMenuItem, executeAction, () => !transaction.IsInProgress && canExecuteFunc(), true)
            .WithAdditionalScopes(s =>
            {
                s.AddProperty("cadEditAction", label);
            });

        _transaction = transaction;
        _transaction.StatusChanged += TransactionOnStatusChanged;
    }

    private void TransactionOnStatusChanged(object? sender, EventArgs e)
    {
        // The null check covers events that arrive after Destroy has set Command to null.
        _ = _uiContext.DispatchService.InvokeAsync(() => Command?.RaiseCanExecuteChanged());
    }

    public override void Destroy()
    {
        base.Destroy();

        _transaction.StatusChanged -= TransactionOnStatusChanged;
        // Set to null only after the handler is removed, so no later status change touches the
        // released command.
        Command = null;
    }
}

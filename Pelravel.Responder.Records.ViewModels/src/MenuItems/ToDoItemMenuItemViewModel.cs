/*
 * Menu entry that adds a workspace item to, or removes it from, the to-do list. Its label follows
 * the item's to-do state. The command is passed in from outside; this class only keeps the label
 * up to date.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Records.ViewModels.Workspace;

namespace Pelravel.Responder.Records.ViewModels.MenuItems;

public class ToDoItemMenuItemViewModel : MenuItemViewModel
{
    private readonly IWorkspaceItem _workspaceItem;
    private readonly IUiContext _context;

    /// <summary>
    /// The base class gets a null label, which UpdateLabel replaces before the constructor returns.
    /// </summary>
    public ToDoItemMenuItemViewModel(ILogger logger, IWorkspaceItem workspaceItem, IUiContext context, ActionCommand command) : base(logger, null, command)
    {
        _workspaceItem = workspaceItem;
        _context = context;

        _workspaceItem.ItemChanged += WorkspaceItemOnOnToDoChanged;
        UpdateLabel();
    }

    private void WorkspaceItemOnOnToDoChanged(IWorkspaceItem item)
    {
        // The label is updated through the dispatcher so the change happens on the UI thread.
        _context.DispatchService.InvokeAsync(UpdateLabel);
    }

    private void UpdateLabel()
    {
        Label = _workspaceItem.IsToDo ? Resources.Workspace_RemoveFromToDo : Resources.Workspace_AddToToDo;
    }

    public override void Destroy()
    {
        base.Destroy();
        // Removes the handler added in the constructor so changes to the item no longer update
        // this menu entry.
        _workspaceItem.ItemChanged -= WorkspaceItemOnOnToDoChanged;
    }
}

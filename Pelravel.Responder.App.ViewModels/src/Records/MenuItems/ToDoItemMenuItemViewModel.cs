/*
 * Menu item that adds a workspace item to the to-do list or removes it. The label and icon mirror
 * the item's current IsToDo state, are set once when the item is created, and are refreshed
 * whenever the item reports a change. The refresh is queued through the UI context's dispatch
 * service. Destroy detaches the change handler.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class ToDoItemMenuItemViewModel : MenuItemViewModel
{
    private readonly IWorkspaceItem _workspaceItem;

    public ToDoItemMenuItemViewModel(ILogger<ToDoItemMenuItemViewModel> logger,
        IWorkspaceItem workspaceItem, 
        IUiContext uiContext, ActionCommandBase command) : base(logger, uiContext, null, command)
    {
        _workspaceItem = workspaceItem;
        _workspaceItem.ItemChanged += WorkspaceItemOnOnToDoChanged;
        // Sets the label and icon right away so they match the state before any change event
        // arrives.
        RefreshProperties();
    }

    private void WorkspaceItemOnOnToDoChanged(IWorkspaceItem item)
    {
         // The refresh is queued through the dispatch service rather than run on the thread that
         // raised the event, and it is not awaited.
         _uiContext.DispatchService.InvokeAsync(RefreshProperties);
    }

    private void RefreshProperties()
    {
        // A to-do item offers removal with the check icon; any other item offers adding with the
        // list-add icon.
        Label = _workspaceItem.IsToDo ? Resources.Workspace_RemoveFromToDo : Resources.Workspace_AddToToDo;
        Icon = _workspaceItem.IsToDo ? "IconCheck" : "IconFiletypeListAdd"; 
    }

    public override void Destroy()
    {
        base.Destroy();
        _workspaceItem.ItemChanged -= WorkspaceItemOnOnToDoChanged;
    }
}

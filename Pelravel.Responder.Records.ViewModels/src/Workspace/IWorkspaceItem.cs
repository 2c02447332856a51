using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    /// <summary>
    /// ViewModel interface for an item in the Workspace container.
    /// </summary>
    public interface IWorkspaceItem : ITrackIsLoaded
    {
        /// <summary>
        /// Invoked when the IWorkspaceItem changes.
        /// </summary>
        event EventListener<IWorkspaceItem> ItemChanged;

        /// <summary>
        /// Unique client Id for IWorkspaceItem created on current device i.e. tablet.
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// The property that the item should be grouped by in the <see cref="Timeline"/>.
        /// </summary>
        DateTimeOffset? GroupedDateTime { get; }

        /// <summary>
        /// The DateTime that the item was created.
        /// </summary>
        DateTimeOffset? CreatedDateTime { get; }

        /// <summary>
        /// The DateTime that the item was last modified.
        /// </summary>
        DateTimeOffset? LastModifiedDateTime { get; }

        /// <summary>
        /// Whether the item has read permissions.
        /// </summary>
        bool HasReadPermissions { get; }

        /// <summary>
        /// The contextual menu item view models
        /// </summary>
        IEnumerable<MenuItemViewModel> MenuItemViewModels { get; }

        /// <summary>
        /// Gets whether this item is a ToDo item or not.
        /// </summary>
        bool IsToDo { get; }

        /// <summary>
        /// Gets whether this item can be changed to not be a ToDo item.
        /// </summary>
        bool IsToDoOverridable { get; }

        /// <summary>
        /// Whether the item contains the text filter.
        /// </summary>
        bool ContainsTextFilter(string textFilter);

        /// <summary>
        /// Navigate to the edit view for the IWorkspaceItem.
        /// </summary>
        void NavigateEdit();
    }
}

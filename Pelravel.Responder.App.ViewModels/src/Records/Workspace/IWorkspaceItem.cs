/*
 * Common contract for items listed in the records workspace. Type, client id and timestamps
 * support grouping and ordering. Text filtering, to-do state and read permission decide
 * visibility. Navigation and the parent folder tie each item to its screens.
 */
using System;
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public interface IWorkspaceItem
    : IViewModel,
        INotifyPropertyChanged,
        ITrackIsLoaded,
        IDestructible
{
    event EventListener<IWorkspaceItem> ItemChanged;

    WorkspaceItemType ItemType { get; }
    string ClientId { get; }
    DateTimeOffset? GroupedDateTime { get; }
    DateTimeOffset? CreatedDateTime { get; }
    DateTimeOffset? LastModifiedDateTime { get; }
    bool HasReadPermissions { get; }
    bool IsToDo { get; }

    bool ContainsTextFilter(string textFilter, bool forTodo);
    void NavigateEdit();
    void NavigateEditInDialog();
    void SetParentFolder(IncidentFolderViewModel parentFolder);
}

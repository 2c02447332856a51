/*
 * Workspace list choice between to-do items and all items.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public enum View
{
    Todo,
    All,
}

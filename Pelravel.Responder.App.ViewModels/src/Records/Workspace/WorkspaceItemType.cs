/*
 * Kinds of workspace item, telling the current incident from other incidents.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public enum WorkspaceItemType
{
    Form,
    Note,
    CurrentIncident,
    OtherIncident,
}

/*
 * Lets a type set up a workspace filter it is given.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public interface IInitialiseWorkspaceFilter
{
    void InitialiseFilter(WorkspaceFilter filter);
}

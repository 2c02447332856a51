/*
 * Where an item sits: default, user to-do or user archive.
 */
namespace Pelravel.Responder.Records.Services.Model
{
    public enum WorkspaceState
    {
        Default,
        UserToDo,
        UserArchive,
    }
}

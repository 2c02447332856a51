namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    /// <summary>
    /// Valid view types in the Workspace
    /// </summary>
    public enum View
    {
        Todo = 0,
        All = 1
   }
}

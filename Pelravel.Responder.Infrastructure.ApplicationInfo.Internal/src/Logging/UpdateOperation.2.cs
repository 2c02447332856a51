namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Logging
{
    public enum UpdateOperation
    {
        CheckForUpdates,
        Update
    }
}

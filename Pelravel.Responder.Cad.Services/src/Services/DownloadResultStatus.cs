/*
 * Outcome of a download, either Success or Failed.
 */
namespace Pelravel.Responder.Cad.Services.Services
{
    public enum DownloadResultStatus
    {
        Success,
        Failed
    }
}

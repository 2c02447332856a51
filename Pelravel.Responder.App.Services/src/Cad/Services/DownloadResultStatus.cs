/*
 * Download outcome; Success is zero, so a default value reads as success.
 */
namespace Pelravel.Responder.App.Services.Cad.Services;

public enum DownloadResultStatus
{
    Success = 0,
    Failed
}

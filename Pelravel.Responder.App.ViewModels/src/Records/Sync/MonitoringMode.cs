/*
 * Which sync transfers are tracked: all, uploads only or downloads only.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public enum MonitoringMode
{
    Total,
    Upload,
    Download,
}

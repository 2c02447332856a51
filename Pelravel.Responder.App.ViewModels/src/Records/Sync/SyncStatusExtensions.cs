/*
 * Turns sync states and upload stages into display text by building a resource key from a prefix
 * and the enum member's name and looking that key up in the app resources.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public static class SyncStatusExtensions
{
    public const string SyncPrefix = "Notes_SyncStatus_";
    public const string UploadSyncPrefix = "Notes_UploadSyncStatus_";
    public const string ExtendedUploadSyncSuffix = "_Expanded";

    public static string ToUploadSyncStatusText(this SyncStatus syncStatus)
    {
        // GetString returns null for a member that has no matching resource.
        return Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{syncStatus}");
    }

    public static string ToUploadSyncStatusText(this EvidenceUploadStage stage)
    {
        return Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{stage}");
    }

    public static string ToUploadSyncStatusTextExtended(this EvidenceUploadStage stage, FileSize uploadFileSize, FileSize originalFileSize)
    {
        // The expanded form is optional: when it is missing or empty the plain stage text is used,
        // otherwise {0} is filled with the upload size and {1} with the original size.
        var extended = Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{stage}{ExtendedUploadSyncSuffix}");

        if (string.IsNullOrEmpty(extended))
        {
            return ToUploadSyncStatusText(stage);
        }

        return string.Format(extended, uploadFileSize, originalFileSize);
    }

    public static string ToSyncStatusText(this SyncStatus syncStatus)
    {
        return Properties.Resources.ResourceManager.GetString($"{SyncPrefix}{syncStatus}");
    }

    public static string ToSyncStatusText(this SyncStatus syncStatus, int uploadCount)
    {
        // Example: Syncing with 3 uploads gives the plural uploading text formatted with 3, and
        // with 1 upload gives the singular text; a count of 0, or any other status, gives the
        // plain status text.
        if (uploadCount <= 0 || syncStatus != SyncStatus.Syncing)
        {
            return syncStatus.ToSyncStatusText();
        }

        return uploadCount == 1
            ? Properties.Resources.Notes_ItemUploading
            : string.Format(Properties.Resources.Notes_ItemsUploading, uploadCount);
    }
}

using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Records.ViewModels.Sync
{
    /// <summary>
    /// SyncStatus <see cref="Syncing.SyncStatus"/>Extensions
    /// </summary>
    public static class SyncStatusExtensions
    {
        public const string SyncPrefix = "Notes_SyncStatus_";
        public const string UploadSyncPrefix = "Notes_UploadSyncStatus_";
        public const string ExtendedUploadSyncSuffix = "_Expanded";

        /// <summary>
        /// Converts the <paramref name="syncStatus"/> to a string representation. This is
        /// somewhat tightly coupled to the ui for display purposes.
        /// </summary>
        /// <param name="syncStatus">The <see cref="Syncing.SyncStatus"/></param>
        /// <returns>The string representation</returns>
        public static string ToUploadSyncStatusText(this SyncStatus syncStatus)
        {
            return Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{syncStatus}");
        }

        /// <summary>
        /// Converts the <paramref name="stage"/> to a string representation. This is
        /// somewhat tightly coupled to the ui for display purposes.
        /// </summary>
        /// <param name="stage">The <see cref="EvidenceUploadStage"/></param>
        /// <returns>The string representation</returns>
        public static string ToUploadSyncStatusText(this EvidenceUploadStage stage)
        {
            return Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{stage}");
        }

        /// <summary>
        /// Converts the <paramref name="stage"/> to a string representation. This is
        /// somewhat tightly coupled to the ui for display purposes.
        /// </summary>
        /// <param name="stage">The <see cref="EvidenceUploadStage"/></param>
        /// <param name="uploadFileSize"></param>
        /// <param name="originalFileSize"></param>
        /// <returns>The string representation</returns>
        public static string ToUploadSyncStatusTextExtended(this EvidenceUploadStage stage, FileSize uploadFileSize, FileSize originalFileSize)
        {
            var uploadSyncStatusText = Properties.Resources.ResourceManager.GetString($"{UploadSyncPrefix}{stage}{ExtendedUploadSyncSuffix}");
            if (string.IsNullOrEmpty(uploadSyncStatusText))
            {
                return ToUploadSyncStatusText(stage);
            }
            return string.Format(uploadSyncStatusText, uploadFileSize, originalFileSize);
        }

        /// <summary>
        /// Converts the <paramref name="syncStatus"/> to a string representation. This is
        /// somewhat tightly coupled to the ui for display purposes.
        /// </summary>
        /// <param name="syncStatus">The <see cref="Syncing.SyncStatus"/></param>
        /// <returns>The string representation</returns>
        public static string ToSyncStatusText(this SyncStatus syncStatus)
        {
            return Properties.Resources.ResourceManager.GetString($"{SyncPrefix}{syncStatus}");
        }
        
        /// <summary>
        /// Converts the <paramref name="syncStatus"/> to a string representation. This is
        /// somewhat tightly coupled to the ui for display purposes.
        /// </summary>
        /// <param name="syncStatus">The <see cref="Syncing.SyncStatus"/></param>
        /// <param name="uploadCount"> the number of files to be uploaded </param>
        /// <returns>The string representation</returns>
        public static string ToSyncStatusText(this SyncStatus syncStatus, int uploadCount)
        {
            if (uploadCount <= 0 || syncStatus != SyncStatus.Running)
            {
                return ToSyncStatusText(syncStatus);
            }

            if (uploadCount == 1)
            {
                return Properties.Resources.Notes_ItemUploading;
            }

            return string.Format(Properties.Resources.Notes_ItemsUploading, uploadCount);
        }
    }
}

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog
{
    /// <summary>
    /// The result of a showing a FileDialog
    /// </summary>
    public interface IFileDialogResult
    {
        /// <summary>
        /// File Paths
        /// </summary>
        public string[] FileNames { get; }

        /// <summary>
        /// The selected file path. This will be the directory when
        /// FolderDialog is active.
        /// </summary>
        string FileName { get; }
    }
}

namespace Pelravel.Responder.Infrastructure.System.Files
{
    /// <summary>
    /// Provides the functionality to open a file.
    /// </summary>
    public interface IFileOpener
    {
        /// <summary>
        /// Opens the file specified by the path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>True</c> if the provided file has been opened, otherwise <c>False</c>.</returns>
        public bool OpenFile(string filePath);
    }
}

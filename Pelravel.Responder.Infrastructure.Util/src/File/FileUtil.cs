/*
 * Two file-name helpers: one probes the disk for a free name by adding a numbered suffix, and the
 * other recognizes text files by their extension.
 */
using System.IO;

namespace Pelravel.Responder.Infrastructure.Util.File;

public static class FileUtil
{
    public const string TextFileExtension = ".txt";

    /// <summary>
    /// Ensures that a file name is unique relative to others in the same directory.
    /// If the file name already exists, the function appends "_1", "_2", etc.,
    /// until a unique name is found.
    /// Example: if <c>fileName</c> is <c>"log_260324.txt"</c> and that file exists, the
    /// function will try <c>"log_260324_1.txt"</c>, then <c>"log_260324_2.txt"</c>, etc.,
    /// until one is found that does not exist.
    /// </summary>
    /// <param name="fileName">if <c>fileName</c> is <c>"log_260324.txt"</c> and that file exists, the function will return the first non-existing name like:
    /// <c>"log_260324_1.txt"</c> or <c>"log_260324_2.txt"</c>, until a unique name is found.</param>
    /// <returns>
    /// Unique file name, e.g. <c>"log_260324_1.txt"</c> if <c>fileName</c> already exists.
    /// </returns>
    public static string EnsureFileIsUnique(string fileName)
    {
        const string spacer = "_";

        int sequence = 0;
        string changedFileName = fileName;

        // File.Exists is false for a directory, so a directory with the same name does not count
        // as taken.
        while (System.IO.File.Exists(changedFileName))
        {
            sequence++;
            // The suffix is always built from the original name, never from the last candidate, so
            // the sequence runs a_1, a_2 rather than a_1_1.
            string newFileName = Path.GetFileNameWithoutExtension(fileName) + spacer + sequence + Path.GetExtension(fileName);
            // Joining with the original directory keeps the candidate in the same folder. When
            // fileName has no directory part, GetDirectoryName gives an empty string and the
            // result is the bare name.
            changedFileName = Path.Join(Path.GetDirectoryName(fileName), newFileName);
        }

        return changedFileName;
    }

    public static bool IsTextFile(string fileName)
    {
        // Only the last extension counts and case is ignored, so "Notes.TXT" matches but
        // "notes.txt.bak" does not.
        return string.Equals(Path.GetExtension(fileName), TextFileExtension, StringComparison.InvariantCultureIgnoreCase);
    }
}

/*
 * Helpers for choosing a file path that does not yet exist and for recognising .txt files
 * regardless of letter case.
 */
using System.IO;

namespace Pelravel.Responder.Infrastructure.Util.File
{
    public static class FileUtil
    {
        public const string TextFileExtension = ".txt";

        public static string EnsureFileIsUnique(string fileName)
        {
            var idx = 0;
            var result = fileName;
            while (System.IO.File.Exists(result))
            {
                idx++;
                // Each candidate is built from the original name rather than the previous
                // candidate, so log.txt becomes log_1.txt, then log_2.txt, and never log_1_2.txt.
                var name = Path.GetFileNameWithoutExtension(fileName) + '_' + idx + Path.GetExtension(fileName);
                result = Path.Join(Path.GetDirectoryName(fileName), name);
            }

            return result;
        }

        public static bool IsTextFile(string fileName)
        {
            return string.Equals(Path.GetExtension(fileName), TextFileExtension, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}

/*
 * Converts between item ids and file names. The id is escaped with '%', so characters invalid in
 * file names and the '~' separator are passed to the escaper's deny list. An optional numeric
 * suffix follows after '~', and an optional extension is appended last. ToId reverses this by
 * stripping the extension and then everything from the last '~'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Pelravel.Responder.Infrastructure.Util.Text.Escape;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database
{
    public class SuffixedFileEscaper
    {
        private const char EscapeChar = '%';
        private const char Separator = '~';

        private readonly CharacterEscaper _escaper;

        public SuffixedFileEscaper()
        {
            IEnumerable<char> disallowedChars = Path.GetInvalidFileNameChars().Append(Separator);
            _escaper = new CharacterEscaper(new DenyListEscapeConfig(disallowedChars, EscapeChar));
        }


        /// <summary>
        /// A suffix of 0 adds nothing. The extension is appended verbatim, so it must carry its own
        /// dot; suffix 2 with ".json" gives Encode(id) + "~2" + ".json".
        /// </summary>
        public string ToFileName(string id, string? extension = null, int suffix = 0)
        {
            var sb = new StringBuilder();
            sb.Append(_escaper.Encode(id));
            if (suffix != 0)
            {
                sb.Append(Separator);
                sb.Append(suffix);
            }
            if (extension != null)
            {
                sb.Append(extension);
            }
            return sb.ToString();
        }
        
        public string ToId(string fileName, string? expectedExtension = null)
        {
            string fileNameNoExt = fileName;

            // A name without the expected ending keeps it, and that ending is decoded as part of
            // the id.
            if (expectedExtension != null && fileName.EndsWith(expectedExtension))
            {
                fileNameNoExt = fileNameNoExt.Substring(0, fileName.Length - expectedExtension.Length);
            }
            
            int separatorIndex = fileNameNoExt.LastIndexOf(Separator);
            
            if (separatorIndex >= 0)
            {
                fileNameNoExt = fileNameNoExt.Substring(0, separatorIndex);
            }
            
            return _escaper.Decode(fileNameNoExt);
        }



    }
}

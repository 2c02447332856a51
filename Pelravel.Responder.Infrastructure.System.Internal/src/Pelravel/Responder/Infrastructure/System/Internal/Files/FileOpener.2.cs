/*
 * Opens a path with the operating system's associated default application. It reports success as a
 * boolean and logs any failure instead of throwing.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Files;

namespace Pelravel.Responder.Infrastructure.System.Internal.Files
{
    public class FileOpener : IFileOpener
    {
        private readonly ILogger<FileOpener> _logger;

        public FileOpener(ILogger<FileOpener> logger)
        {
            _logger = logger;
        }

        public bool OpenFile(string filePath)
        {
            try
            {
                // UseShellExecute makes the shell resolve the path to its associated program. The
                // returned Process is discarded, so no handle is kept.
                _ = Process.Start(new ProcessStartInfo(filePath)
                {
                    UseShellExecute = true
                });

                return true;
            }
            catch (Exception exc)
            {
                // Any exception from starting the process is logged, and the method then falls
                // through to return false.
                _logger.LogError(exc, "Failed to open file with default application");
            }

            return false;
        }
    }
}

/*
 * Opens a file with the program the operating system associates with its type, and reports success
 * as a boolean instead of throwing.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Files;

namespace Pelravel.Responder.Infrastructure.System.Internal.Files;

/// <inheritdoc />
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
      // Failures such as a missing file or no associated program are logged and yield false.
      Process.Start(new ProcessStartInfo { FileName = filePath, UseShellExecute = true });
      return true;
    }
    catch (Exception e)
    { _logger.LogError(e, "Failed to open file with default application"); }

    return false;
  }
}

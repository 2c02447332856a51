/*
 * Takes the calling thread's culture and makes it the default formatting and UI culture for all
 * threads. The change notification is a no-op.
 */
using System.Globalization;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Infrastructure.System.Internal.Culture;

/// <inheritdoc />
public class CultureService : ICultureService
{
  private readonly ILogger<CultureService> _logger;

  /// <inheritdoc />
  public event EventHandler? CultureChanged
  {
    // Handlers are discarded, so subscribers are never notified.
    add
    {
      // Unused, culture is currently assigned once during application initialisation
    }
    remove { }
  }

  public CultureService(ILogger<CultureService> logger)
  {
    _logger = logger;
  }

  public virtual CultureInfo GetCurrentCulture()
  {
    return Thread.CurrentThread.CurrentCulture;
  }

  public virtual string GetCurrentCultureName()
  {
    return Thread.CurrentThread.CurrentCulture.Name;
  }

  public void SetUpCulture()
  {
    CultureInfo currentCulture = GetCurrentCulture();
    _logger.LogInformation("Current culture: {currentCulture}", currentCulture);

    // These defaults apply to threads with no culture of their own. The lines below also set the
    // caller's UI culture to match its formatting culture.
    CultureInfo.DefaultThreadCurrentCulture   = currentCulture;
    CultureInfo.DefaultThreadCurrentUICulture = currentCulture;

    Thread.CurrentThread.CurrentCulture   = currentCulture;
    Thread.CurrentThread.CurrentUICulture = currentCulture;
  }
}

/*
 * Logs exceptions through the injected logger. Display logs first and then raises DisplayException
 * so a subscriber can show the error; with no subscriber it only logs. LogUnhandledException
 * matches the AppDomain unhandled-exception handler signature.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Error;

using System;

using Pelravel.Responder.Infrastructure.ViewModels.Error;

using Microsoft.Extensions.Logging;

/// <inheritdoc />
public class ExceptionHelper(ILogger<IExceptionHelper> logger): IExceptionHelper {
  private readonly ILogger<IExceptionHelper> _logger = logger;

  /// <inheritdoc />
  public event EventHandler<DisplayExceptionEventArgs>? DisplayException;

  /// <inheritdoc />
  public void Display(Exception ex) {
    // Logging comes before the event is raised, so the error is recorded even if a handler throws.
    LogException(ex);
    DisplayException?.Invoke(
      this, new DisplayExceptionEventArgs(ex)
    );
  }

  /// <inheritdoc />
  public void LogUnhandledException(
    object? sender, UnhandledExceptionEventArgs args
  ) {
    _logger.LogError("Got unhandled exception from sender {sender}.", sender);
    if (args.IsTerminating) {
      _logger.LogCritical("Terminating application due to unhandled error");
    }

    // ExceptionObject is typed as object, so a non-Exception payload is recorded only by the
    // sender message above.
    if (args.ExceptionObject is Exception ex) {
      LogException(ex);
    }
  }

  /// <inheritdoc />
  public void LogException(Exception ex) {
    _logger.LogError(ex, "Handling error");
  }
}

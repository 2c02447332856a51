/*
 * Display logs an exception, then raises DisplayException so a subscribed screen can show it;
 * LogUnhandledException turns a crash report into log entries, and both routes end in
 * LogException.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Error;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Error;

public class ExceptionHelper : IExceptionHelper
{
    private readonly ILogger<IExceptionHelper> _logger;

    public ExceptionHelper(ILogger<IExceptionHelper> logger)
    {
        _logger = logger;
    }

    public event EventHandler<DisplayExceptionEventArgs>? DisplayException;

    public void Display(Exception ex)
    {
        LogException(ex);
        // With no subscriber, the null-conditional call does nothing, so the error is logged but
        // not shown.
        DisplayException?.Invoke(this, new DisplayExceptionEventArgs(ex));
    }

    public void LogUnhandledException(object? sender, UnhandledExceptionEventArgs args)
    {
        _logger.LogError("Got unhandled exception from sender {sender}.", sender);

        if (args.IsTerminating)
        {
            _logger.LogCritical("Terminating application due to unhandled error");
        }

        // ExceptionObject is typed object, so a non-Exception value gets only the sender and
        // termination entries.
        if (args.ExceptionObject is Exception exception)
        {
            LogException(exception);
        }
    }

    public void LogException(Exception ex)
    {
        _logger.LogError(ex, "Handling error");
    }
}

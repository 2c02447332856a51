/*
 * Exception-handling contract: display, log, and a LogUnhandledException whose signature fits
 * AppDomain.UnhandledException.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Error;

public interface IExceptionHelper
{
    event EventHandler<DisplayExceptionEventArgs>? DisplayException;

    void Display(Exception ex);

    void LogException(Exception ex);

    void LogUnhandledException(object sender, UnhandledExceptionEventArgs args);
}

/*
 * Carries an exception to display handlers; the exception can be replaced after construction.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Error;

public class DisplayExceptionEventArgs
{
    public DisplayExceptionEventArgs(Exception ex)
    {
        Ex = ex;
    }

    public Exception Ex { get; set; }
}

/*
 * Starts and stops online validation of a form, reports whether it is active, pending or has
 * errors, and raises StateChanged on change.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Model;

public interface IOnlineValidationManager
{
    event EventHandler StateChanged;
    bool IsOnlineValidationActive { get; }
    bool IsPendingOnlineValidation { get; }
    bool HasOnlineErrors { get; }
    void StartOnlineValidation();
    void StopOnlineValidation();
}

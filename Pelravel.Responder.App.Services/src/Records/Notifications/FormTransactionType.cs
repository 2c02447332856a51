namespace Pelravel.Responder.App.Services.Records.Notifications;

/// <summary>
/// Types of failed attempts to transact a form with the TDR
/// </summary>
public enum FormTransactionType
{
    /// <summary>a recall failed to send to the TDR</summary>
    FailedToRecall,
    /// <summary>a form submission failed to send to the TDR</summary>
    FailedToSubmit,
    /// <summary>a form submission failed to send to the TDR because it contains outstanding validation errors</summary>
    FailedToSubmitDueToValidationErrors,
}

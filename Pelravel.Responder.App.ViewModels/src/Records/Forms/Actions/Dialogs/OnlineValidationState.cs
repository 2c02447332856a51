/*
 * Stages of an online validation dialog: checking, then errors found or none.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;

public enum OnlineValidationState
{
    CheckingForErrors,
    ErrorsFound,
    NoErrorsFound,
}

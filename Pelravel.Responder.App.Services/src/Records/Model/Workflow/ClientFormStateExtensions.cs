/*
 * True only for Cancelled or Completed; a null state matches neither pattern and yields false.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public static class ClientFormStateExtensions
{
    public static bool IsCancelledOrComplete(this ClientFormState? state) => state
        is ClientFormState.Cancelled
        or ClientFormState.Completed;
}

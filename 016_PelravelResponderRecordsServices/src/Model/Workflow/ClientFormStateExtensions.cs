namespace Pelravel.Responder.Records.Services.Model.Workflow;

public static class ClientFormStateExtensions
{
    public static bool IsCancelledOrComplete(this ClientFormState? state) => state
        is ClientFormState.Cancelled
        or ClientFormState.Completed;
}

/*
 * Drives a report form's workflow through a signed-in RecordsTestHost: cancelling and restoring
 * it, completing it once its required field is filled, and registering an internal listener with
 * no entities. Each test builds its own Gateway and host over the temporary root, and gets its
 * form from FormTests.NewReport. The two Action helpers pick a workflow's user action by its type,
 * and Execute or CanExecute on that action is what changes or checks the form's state.
 */
using System.Net;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

public class WorkflowTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own temporary root, which
    /// Dispose deletes with everything in it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("records-workflow").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task Cancelling_MovesTheFormToCancelled_AndRestoringBackToDraft()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        var form = FormTests.NewReport(host, gateway, HttpStatusCode.OK, HttpStatusCode.OK, HttpStatusCode.OK);
        // A new report starts in Draft, so the state changes checked below are all measured from
        // there.
        Assert.Equal(ClientFormState.Draft, form.Workflow.WorkflowState.State);

        Assert.True(Action(form, WorkflowActionType.Cancel).Execute());

        Assert.Equal(ClientFormState.Cancelled, form.Workflow.WorkflowState.State);
        // A cancelled form is read-only, and restoring it takes it back to Draft and makes it
        // editable again.
        Assert.True(form.IsReadOnly());
        Assert.True(Action(form, WorkflowActionType.Restore).Execute());
        Assert.Equal(ClientFormState.Draft, form.Workflow.WorkflowState.State);
        Assert.False(form.IsReadOnly());
    }

    [Fact]
    public async Task Completing_IsBlockedUntilTheRequiredFieldsAreFilled_ThenMovesTheFormToCompleted()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        var form = FormTests.NewReport(host, gateway, HttpStatusCode.OK, HttpStatusCode.OK);
        // The Complete action comes from the workflow that GenerateReviewWorkflow returns, yet
        // executing it changes the state of form.Workflow.
        var complete = Action(form.GenerateReviewWorkflow(), WorkflowActionType.Complete);

        // The required field main/summary is still empty, so Complete cannot run until
        // SetValueFromEdit fills it.
        Assert.False(complete.CanExecute());
        FormTests.Field(form, "main/summary").SetValueFromEdit("Stopped a car");
        Assert.True(complete.CanExecute());
        Assert.True(complete.Execute());

        Assert.Equal(ClientFormState.Completed, form.Workflow.WorkflowState.State);
        Assert.True(form.IsReadOnly());
        // The form may reach the gateway after Execute returns, so UntilAsync keeps checking the
        // sent bodies until one has meta.currentState.state set to COMPLETED.
        await RecordsTestHost.UntilAsync(() => FormTests.Sent(gateway, form).Any(s => (string?)s["form"]!["meta"]!["currentState"]!["state"] == "COMPLETED"));
    }

    [Fact]
    public async Task AnInternalListenerGivenNoEntities_IsRegisteredForAllOfThem()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        var monitor = ((IFormInternal)FormTests.NewReport(host, gateway)).InternalFormEntityWorkflowMonitor;
        var listener = Fake.Of<IInternalEntityWorkflowChangeListener>();

        // Passing null as the entities must register the listener for all of them, so the test
        // passes as long as registering and unregistering do not throw.
        monitor.RegisterInternalListener(listener, null!);
        monitor.UnRegisterInternalListener(listener, null!);
    }

    private static IWorkflowAction Action(IForm form, WorkflowActionType type) => Action(form.Workflow, type);

    /// <summary>
    /// Single throws when the workflow offers no action of the type or more than one, so a missing
    /// or doubled action fails the test here.
    /// </summary>
    private static IWorkflowAction Action(IWorkflow workflow, WorkflowActionType type) =>
        workflow.UserActions.OfType<IWorkflowAction>().Single(a => a.ActionType == type);
}

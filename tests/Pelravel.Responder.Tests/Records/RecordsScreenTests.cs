/*
 * Drives the records screens through their view models on a host that registers the records view
 * models over the records services and the field report spec. Most tests start the host and create
 * a form or note through the services or the navigation service. They queue gateway replies for
 * the routes that will be hit, and act through commands or view model methods as a screen would.
 * They then assert on the workspace and dialog regions, the form's workflow state, the view model
 * collections or the uploaded request bodies. Saving and sending run in the background, so
 * outcomes are awaited with RecordsTestHost.UntilAsync. The last two tests check the create menu
 * and the link-state calculations on faked inputs.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.ViewModels.Global.Dialogs;
using Pelravel.Responder.App.ViewModels.Global.MenuItems;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.App.ViewModels.Records.MenuItems;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

/// <summary>
/// The records screens as the program shows them: the view models the records registration builds,
/// over the records services, on the field report of <see cref="RecordsSpecJson"/>.
/// </summary>
public class RecordsScreenTests : IDisposable
{
    /// <summary>
    /// Each test gets a fresh class instance and so its own folder, removed with its contents in
    /// Dispose.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("records-screens").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task AFormScreen_TakesEntries_ShowsThatARequiredFieldIsMissing_AndCompletesFromItsReviewOnceFilled()
    {
        var gateway = new Gateway();
        await using var host = new RecordsViewModelTestHost(_root, gateway);
        await host.StartAsync();
        var form = host.Get<IFormsService>().CreateNewForm("fieldReport");
        // Several replies are queued because the test does not fix how many posts the edits and
        // the completion trigger; each post needs its own reply.
        foreach (var _ in Enumerable.Range(0, 4))
            gateway.Reply("POST", $"/records/v3/forms/{form.Id}", HttpStatusCode.OK, "{}");

        await host.Get<INavigationService>().NavigateFormExpandedViewAsync(form);
        // The workspace's form screen, as the create menu and the timeline open it.
        var screen = (FormExpandedViewModel)((FullFormManagingViewModel)host.Regions["WorkspaceRegion"].Current!).Current;
        // Both fields come from the spec's single section main, found by the names the spec gives
        // them.
        var summary = screen.Sections.SelectMany(s => s.Fields).OfType<TextFieldViewModel>().Single(f => f.Name == "summary");
        var place = screen.Sections.SelectMany(s => s.Fields).OfType<TextFieldViewModel>().Single(f => f.Name == "place");
        // The review action is the only MagicModeActionViewModel among the form's workflow
        // actions; running it validates the form before opening its review.
        var reviewAction = screen.FormActions.WorkflowActions!.OfType<MagicModeActionViewModel>().Single();

        // Only the optional field is filled, so the first review must be blocked by the empty
        // required summary.
        place.Value = "Main St";
        reviewAction.Command.Execute(null);

        // The field view model writes through to the form's node, so the value is read back at the
        // path main/place.
        Assert.Equal("Main St", ((ITextField)form.FindNode("main/place")!).Value);
        var message = Assert.IsType<MessageDialogViewModel>(host.Get<IDialogService>().Region.CurrentDialog);
        Assert.Equal((Resources.Records_ValidationErrors, Resources.Records_BlockCompleteTxt), (message.Title, message.Content));
        // The blocked review leaves the form in Draft.
        Assert.Equal(ClientFormState.Draft, form.Workflow.WorkflowState.State);

        // The officer cancels the message, fills the field and reviews the form again.
        message.Buttons.Last().Command.Execute(null);
        summary.Value = "Stopped a car";
        reviewAction.Command.Execute(null);

        // With the summary filled, the review replaces the form screen as the workspace region's
        // current view.
        var review = Assert.IsType<FormReviewViewModel>(host.Regions["WorkspaceRegion"].Current);
        review.FormActions.WorkflowActions!.OfType<WorkflowActionViewModel>().Single(a => a.FormAction.ActionType == WorkflowActionType.Complete)
            .Command.Execute(null);

        Assert.Equal(ClientFormState.Completed, form.Workflow.WorkflowState.State);
        // A post only confirms completion once its body carries COMPLETED in
        // form.meta.currentState.state; earlier posts may still hold the draft state.
        await RecordsTestHost.UntilAsync(() => gateway.Received.Any(r => r.Request == $"POST /records/v3/forms/{form.Id}"
            && (string?)JObject.Parse(Encoding.UTF8.GetString(r.Body))["form"]!["meta"]!["currentState"]!["state"] == "COMPLETED"));
    }

    [Fact]
    public async Task ANewNote_SavesTheTextAndThePhotoTheOfficerAdds()
    {
        var gateway = new Gateway();
        await using var host = new RecordsViewModelTestHost(_root, gateway);
        await host.StartAsync();
        // Navigating to a new note puts a note editor in the workspace region; its Note wraps the
        // service note whose ServerId forms the route.
        await host.Get<INavigationService>().NavigateNoteNewAsync();
        var note = Assert.IsType<NoteEditingViewModel>(host.Regions["WorkspaceRegion"].Current).Note;
        foreach (var _ in Enumerable.Range(0, 4))
            gateway.Reply("PUT", $"/notes/v1/notes/{note.Note.ServerId}", HttpStatusCode.OK, "{}");
        var photo = Photo(host, "photo-1");

        // The text is inserted inside Edit and editing is ended with StopEditing, as the editor
        // does, before the note is awaited as sent.
        note.Edit(() => note.NoteItemViewModels.InsertText(0, "Broken window at the back"));
        note.AddMediaNote(photo);
        note.StopEditing();

        await RecordsTestHost.UntilAsync(() => note.Note.SendStatus == SendStatus.Sent);
        var uploaded = JObject.Parse(Encoding.UTF8.GetString(gateway.Received.Last(r => r.Request.StartsWith("PUT /notes/")).Body));
        // The media item has no text property, so its text reads as null in the expected tuple.
        Assert.Equal([("text", "Broken window at the back"), ("media", null)], uploaded["items"]!.Select(i => ((string?)i["type"], (string?)i["text"])));
        Assert.Equal(["photo-1"], uploaded["attachments"]!.Select(a => (string?)a["attachmentId"]));
        // The editor's item view models must follow the note's items in order: one for the text,
        // one for the photo.
        Assert.Equal([typeof(NoteItemTextViewModel), typeof(NoteItemPhotoViewModel)], note.NoteItemViewModels.Select(i => i.GetType()));
    }

    [Fact]
    public async Task TheWorkspace_ListsTheSavedFormAndNote_AndItsSyncStatusShowsTheFormIsUnsent()
    {
        var gateway = new Gateway();
        await using var host = new RecordsViewModelTestHost(_root, gateway);
        await host.StartAsync();
        var workspace = Assert.IsType<WorkspaceViewModel>(host.Regions["WorkspaceRegion"].Current);
        var form = host.Get<IFormsService>().CreateNewForm("fieldReport");
        // The form is activated for editing before its field is set as an edit, so that the change
        // is saved and sent.
        form.Activate(ActivationReason.Edit);
        var note = host.Get<INotesService>().CreateNote();
        // Replies are queued for the note's route only; none are queued for the form's route.
        foreach (var _ in Enumerable.Range(0, 4))
            gateway.Reply("PUT", $"/notes/v1/notes/{note.ServerId}", HttpStatusCode.OK, "{}");

        ((ITextField)form.FindNode("main/summary")!).SetValueFromEdit("Stopped a car");
        note.AddTextItem("Broken window at the back");

        // The gateway takes the note and has no answer for the form, which stays unsent.
        await RecordsTestHost.UntilAsync(() => note.SendStatus == SendStatus.Sent && gateway.Requests.Contains($"POST /records/v3/forms/{form.Id}"));
        await RecordsTestHost.UntilAsync(() => workspace.AllItemsTimeline.Collection!.Count == 2);
        // Items are ordered by type name, so the check does not depend on the timeline's order;
        // FormViewModel sorts before NoteWorkspaceItem.
        Assert.Equal([(typeof(FormViewModel), form.ClientId), (typeof(NoteWorkspaceItem), note.ClientId)],
            workspace.AllItemsTimeline.Collection!.Select(i => (i.GetType(), i.ClientId)).OrderBy(i => i.Item1.Name));
        var sync = (GlobalSyncViewModel)workspace.GlobalSync;
        // A row's text follows its status.
        await RecordsTestHost.UntilAsync(() => sync.SyncStatus == SyncStatus.Error && sync.SyncList[0].SyncStatusText == Resources.Notes_SyncStatus_Error);
        // Three rows are expected, with the first in error and the other two synced.
        Assert.Equal([SyncStatus.Error, SyncStatus.Synced, SyncStatus.Synced], sync.SyncList.Select(row => row.SyncStatus));
    }

    [Fact]
    public async Task DuplicatingACompletedForm_StoresACopyHoldingItsValues_AndOpensItInTheWorkspace()
    {
        var gateway = new Gateway();
        await using var host = new RecordsViewModelTestHost(_root, gateway);
        await host.StartAsync();
        var forms = new List<IForm>();
        // The current form of every change is collected, so the same form can appear more than
        // once; Distinct below handles that.
        using var _ = host.Get<IFormsService>().ConnectToFormChanges().Subscribe(c => forms.AddRange(c.Select(x => x.Current)));
        var form = host.Get<IFormsService>().CreateNewForm("fieldReport");
        form.Activate(ActivationReason.Edit);
        ((ITextField)form.FindNode("main/summary")!).SetValueFromEdit("Stopped a car");
        // Completing the form through its review workflow puts it in the completed state the
        // duplicate action is offered from; Execute must return true.
        Assert.True(form.GenerateReviewWorkflow().UserActions.OfType<IWorkflowAction>().Single(a => a.ActionType == WorkflowActionType.Complete).Execute());

        // What the completed form's "Duplicate and Link" action opens.
        await host.Get<Infrastructure.ViewModels.Context.IUiContext>().ShowDuplicateFormDialog(form);
        Assert.IsType<DuplicateFormViewModel>(host.Regions["WizardDialogRegion"].Current).DuplicateCommand.Execute(null);

        // The copy is the one distinct form other than the original, and it must carry the summary
        // value over.
        var copy = Assert.Single(forms.Distinct(), f => f != form);
        Assert.Equal("Stopped a car", ((ITextField)copy.FindNode("main/summary")!).Value);
        // The copy is opened in the background, so the wait ends when the workspace shows an
        // expanded view whose form model is the copy.
        await RecordsTestHost.UntilAsync(() => (host.Regions["WorkspaceRegion"].Current as FullFormManagingViewModel)?.Current is FormExpandedViewModel { FormModel: var opened } && opened == copy);
        // Running the duplicate command must also close the dialog.
        Assert.Null(host.Get<IDialogService>().Region.CurrentDialog);
    }

    [Fact]
    public async Task ANoteInTheWorkspace_ShowsItsItemsAndDescriptionOnceItsViewLoads()
    {
        await using var host = new RecordsViewModelTestHost(_root, new Gateway());
        await host.StartAsync();
        var workspace = Assert.IsType<WorkspaceViewModel>(host.Regions["WorkspaceRegion"].Current);
        host.Get<INotesService>().CreateNote().AddTextItem("Broken window at the back");
        await RecordsTestHost.UntilAsync(() => workspace.AllItemsTimeline.Collection!.Count == 1);
        var item = Assert.IsType<NoteWorkspaceItem>(workspace.AllItemsTimeline.Collection![0]);
        var changed = new List<string?>();
        // Every property name raised is recorded, so the test can check which properties were
        // announced.
        item.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // The view binds first and loads the item after, so its children must be announced.
        item.OnLoadedInView();

        // Items is only filled once OnLoadedInView runs, and both it and Description must be
        // raised as changed.
        Assert.NotNull(item.Items);
        Assert.Contains(nameof(NoteWorkspaceItem.Items), changed);
        Assert.Contains(nameof(NoteWorkspaceItem.Description), changed);
    }

    [Fact]
    public async Task ANoteInTheWorkspace_StillFollowsItsToDoState_AfterOneTimelineOverTheSharedCacheIsDestroyed()
    {
        await using var host = new RecordsViewModelTestHost(_root, new Gateway());
        await host.StartAsync();
        var workspace = Assert.IsType<WorkspaceViewModel>(host.Regions["WorkspaceRegion"].Current);
        var note = host.Get<INotesService>().CreateNote();
        note.AddTextItem("Broken window at the back");
        // A new note with a text item is listed in the to-do timeline.
        await RecordsTestHost.UntilAsync(() => workspace.ToDoTimeline.Collection!.Count == 1);

        // Destroying the all-items timeline must not stop the to-do timeline, which reads the same
        // cache, from seeing later changes.
        workspace.AllItemsTimeline.Destroy();
        // Turning the note's to-do flag off must remove it from the to-do timeline.
        note.OverrideToDo(false);

        await RecordsTestHost.UntilAsync(() => workspace.ToDoTimeline.Collection!.Count == 0);
    }

    [Fact]
    public async Task TheCreateButton_BeforeTheAgencySpecArrives_OffersNoForm()
    {
        await using var host = new RecordsViewModelTestHost(_root, new Gateway());
        // The host is never started, and the spec service fake has no values, standing in for a
        // spec that has not yet arrived.
        var services = host.Get<IServiceProvider>();
        // The CAD part that a created form copies the current incident from is not part of this host.
        var records = ActivatorUtilities.CreateInstance<RecordsCreateMenuItemProvider>(services, Fake.Of<ISpecService>(),
            Fake.Of<Core.DataModel.ViewModels.Entity.ICadCurrentIncidentEntityCopyService>());

        // The create button is given the records provider as its only provider, so with no form to
        // offer its command cannot run.
        var create = ActivatorUtilities.CreateInstance<MainNavigationCreateMenuItem>(services, new ICreateMenuItemProvider[] { records }.AsEnumerable());

        Assert.False(create.Command.CanExecute(null));
    }

    [Fact]
    public void ALinkedRecord_ShowsWhetherItsLinkIsPendingConflictedOrBeingRemoved_AndOnlyASettledOrConflictedLinkIsEditable()
    {
        // The linked record grants read permission, so the outcomes below depend only on the link
        // state and on whether a local record exists.
        var record = Fake.Of<IEditableIncidentRecord>(null, ("HasReadPermissions", true));
        INoteLink Link(NoteLinkState state, IEditableIncidentRecord? local) => Fake.Of<INoteLink>(null, ("LinkState", state), ("LocalIncidentRecord", local));
        // Both assertions follow this order: PendingNew and PendingOnServer map to PendingLink,
        // Conflicted to Conflicted, Linked to Linked and Removed to PendingUnlink.
        NoteLinkState[] states = [NoteLinkState.PendingNew, NoteLinkState.PendingOnServer, NoteLinkState.Conflicted, NoteLinkState.Linked, NoteLinkState.Removed];

        Assert.Equal([PendingLinkState.PendingLink, PendingLinkState.PendingLink, PendingLinkState.Conflicted, PendingLinkState.Linked, PendingLinkState.PendingUnlink],
            states.Select(state => Link(state, record).CalculatePendingLinkState()));
        // PendingNew and Removed links are not editable; PendingOnServer, Conflicted and Linked
        // links are.
        Assert.Equal([false, true, true, true, false], states.Select(state => Link(state, record).CalculateCanEdit()));
        // Without a local incident record a link is not editable, even when it is Linked.
        Assert.False(Link(NoteLinkState.Linked, null).CalculateCanEdit());
    }

    /// <summary>A photo the camera took, as the evidence service holds it once it is captured.</summary>
    private static IEvidenceItem Photo(RecordsViewModelTestHost host, string id)
    {
        var photo = host.Get<IEvidenceService>().GetOrCreateItem(id, EvidenceType.Photo);
        // The evidence key has no report number, and the content type is the one the uploaded
        // attachment is checked against.
        photo.UpdateFromDto(EvidenceKey.FromEvidence("evidence-1", reportNumber: null), DateTimeOffset.Parse("2026-12-18T09:30:00Z"), null, "image/jpeg");
        return photo;
    }
}

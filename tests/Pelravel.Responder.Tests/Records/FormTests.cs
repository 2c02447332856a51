/*
 * Drives forms through RecordsTestHost and a stubbed Gateway: creating, editing, saving locally,
 * submitting with retry, reloading after the next sign-in on the same folder, keeping stored
 * unsent history, printing through HTML templates, and FormCollection under concurrent removal.
 * NewReport queues one gateway reply per expected POST before activating the form. Sent parses the
 * posted bodies back as JSON for checking.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

public class FormTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("records-forms").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task ANewForm_IsSavedLocally_SubmittedAndMarkedSent()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();

        // A single OK reply is queued, so one successful send is expected.
        var form = NewReport(host, gateway, HttpStatusCode.OK);
        // SetValueFromEdit returns true when the edit is accepted; the save and send that follow
        // run in the background.
        Assert.True(Field(form, "main/summary").SetValueFromEdit("Stopped a car"));

        // Polls until sent, since sending is not awaited by the edit.
        await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent);
        var sent = Sent(gateway, form).Single();
        // The posted JSON carries the field under form.data, and meta carries the form name,
        // ccRmsName and a DRAFT state.
        Assert.Equal("Stopped a car", (string?)sent["form"]!["data"]!["summary"]);
        Assert.Equal(("fieldReport", "FIELD_REPORT", "DRAFT"),
            ((string?)sent["form"]!["meta"]!["formName"], (string?)sent["form"]!["meta"]!["ccRmsName"], (string?)sent["form"]!["meta"]!["currentState"]!["state"]));
        var saved = await host.Get<ISavedFormRepository>().TryGetAsync(form.ClientId);
        Assert.Equal("Stopped a car", (string?)saved.FormDto.Data["summary"]);
    }

    [Fact]
    public async Task ASubmissionThatFails_StaysPending_AndIsRetried()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();

        // Replies are used in turn: BadRequest makes the first send fail, and OK lets the retry
        // succeed, giving two posts in total.
        var form = NewReport(host, gateway, HttpStatusCode.BadRequest, HttpStatusCode.OK);
        var statuses = new List<SendStatus>();
        // Subscribed before the edit, so every status change of the send is captured.
        form.SyncManager.SendStatusChanged += (_, _) => statuses.Add(form.SyncManager.SendStatus);
        Field(form, "main/summary").SetValueFromEdit("Stopped a car");

        await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent);
        Assert.Equal(2, Sent(gateway, form).Count());
        Assert.Contains(SendStatus.Error, statuses);
        Assert.Equal(SendStatus.Sent, statuses.Last());
    }

    [Fact]
    public async Task ASavedForm_IsLoadedAgain_WhenTheOfficerSignsInNextTime()
    {
        // Only the first host gets this location service, whose last known location has this
        // coordinate. The second host has none, so the creation address must come from the saved
        // form.
        var place = new GeoCoordinate(51.5, -0.12);
        var location = Fake.Of<ILocationService>(null, ("GetLastKnownLocation", Fake.Of<ILocation>(null, ("GeoCoordinate", place))));
        var gateway = new Gateway();
        string id;
        await using (var first = new RecordsTestHost(_root, gateway, services => services.AddSingleton(location)))
        {
            await first.SignInAsync();
            var form = NewReport(first, gateway, HttpStatusCode.OK);
            id = form.Id;
            Field(form, "main/summary").SetValueFromEdit("Stopped a car");
            // Waits for both sent and saved before the host is disposed, so the second run finds
            // the form stored.
            await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent && form.SyncManager.SaveStatus == SaveStatus.Saved);
        }

        await using var second = new RecordsTestHost(_root, gateway);
        await second.SignInAsync();

        var loaded = second.Get<IFormsService>().GetForm(id);
        Assert.Equal("Stopped a car", Field(loaded, "main/summary").Value);
        Assert.Equal(SendStatus.Sent, loaded.SyncManager.SendStatus);
        // The place the form was created still gives its creation address.
        Assert.Equal(AddressValue.FromLocation(place), ((IFormInternal)loaded!).InternalFormMetaData.CreationAddressValueSource.Value);
    }

    [Fact]
    public async Task TheReadPathsTheServerGaveAForm_StillRestrictItAfterTheNextSignIn()
    {
        // The officer may read only /cases. The server's reply below gives the form /sealed/7,
        // which lies outside it, so after reloading HasReadPermissions is false.
        var permissions = Fake.Of<IPermissionService>(null, ("AmsPermissions", new AmsPermissions(new LoginV2Permissions { AmsReadPaths = ["/cases"] })));
        void Officer(IServiceCollection services) => services.AddSingleton(permissions);
        var gateway = new Gateway();
        string id;
        await using (var first = new RecordsTestHost(_root, gateway, Officer))
        {
            await first.SignInAsync();
            var form = first.Get<IFormsService>().CreateNewForm("fieldReport");
            // The reply is queued before Activate, the same order NewReport uses.
            gateway.Reply("POST", $"/records/v3/forms/{form.Id}", HttpStatusCode.OK, """{ "historicId": "h-1", "amsPaths": ["/sealed/7"] }""");
            form.Activate(ActivationReason.Edit);
            id = form.Id;
            Field(form, "main/summary").SetValueFromEdit("Stopped a car");
            await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent && form.SyncManager.SaveStatus == SaveStatus.Saved);
        }

        await using var second = new RecordsTestHost(_root, gateway, Officer);
        await second.SignInAsync();

        Assert.False(second.Get<IFormsService>().GetForm(id)!.MetaData.HasReadPermissions);
    }

    [Fact]
    public async Task AStoredForm_KeepsTheVictimReceiptAndWorkflowRequestItHasNotSentYet()
    {
        await using var host = new RecordsTestHost(_root, new Gateway());
        await host.SignInAsync();
        var repository = host.Get<ISavedFormRepository>();

        // Stores a form whose unsent history holds a victim receipt and then a workflow request,
        // and reads it back to check that both keep their order and values.
        await repository.PutAsync(new SavedForm
        {
            ClientId = "form-1",
            IdWrappedUnsentHistory = [new(new VictimReceipt { Id = "receipt-1" }), new(new WorkflowRequest { Action = WorkflowRequestAction.Updated })],
        });

        var history = (await repository.TryGetAsync("form-1")).IdWrappedUnsentHistory!;
        Assert.Equal(("receipt-1", WorkflowRequestAction.Updated), (history[0].IssuedVictimReceipt?.Id, history[1].WorkflowRequest?.Action));
    }

    [Fact]
    public async Task APrintedForm_HandsThePrinterItsTemplateFilledWithTheFormsValues()
    {
        IPrintable? printed = null;
        var template = """<html><body><h1>Field report</h1><p data-value="main/summary"></p></body></html>""";
        var gateway = new Gateway();
        // The print item repository returns the template for any lookup. The print service
        // captures the IPrintable it is handed and returns an empty stream, so the test can read
        // the HTML that would have been printed.
        await using var host = new RecordsTestHost(_root, gateway, services => services
            .AddSingleton(Fake.Of<IPrintItemRepository>(null, ("FindAndOpenReadStreamAsync",
                (Func<object?[], object?>)(_ => Task.FromResult<Stream?>(new MemoryStream(Encoding.UTF8.GetBytes(template)))))))
            .AddSingleton(Fake.Of<IPrintService>(null, ("HtmlToPdfStreamAsync",
                (Func<object?[], object?>)(args => { printed = (IPrintable)args[0]!; return Task.FromResult(Stream.Null); })))));
        await host.SignInAsync();
        var form = NewReport(host, gateway, HttpStatusCode.OK);
        Field(form, "main/summary").SetValueFromEdit("Stopped a car");

        await host.Get<IFormPrintService>().GeneratePdfStreamAsync(new FormPrintInput((IFormInternal)form, "report.html", null!));

        using var html = new StreamReader((await printed!.Content.GetInitialHtmlAsync())!);
        // The element whose data-value names the field path gets the field's value as its text;
        // the rest of the template is unchanged.
        Assert.Equal("""<html><body><h1>Field report</h1><p data-value="main/summary">Stopped a car</p></body></html>""", await html.ReadToEndAsync());
    }

    [Fact]
    public async Task APrintedValueWithAngleBrackets_IsPrintedAsTheTextTheOfficerTyped()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        var form = NewReport(host, gateway, HttpStatusCode.OK);
        Field(form, "main/summary").SetValueFromEdit("Driver said <no comment>");

        var template = new MemoryStream(Encoding.UTF8.GetBytes("""<p data-value="main/summary"></p>"""));
        using var html = new StreamReader(host.Get<IHtmlTemplateParser>().PopulateTemplate(template, form));
        // Angle brackets are HTML-escaped, so the page shows them as typed text instead of reading
        // them as markup.
        Assert.Equal("""<p data-value="main/summary">Driver said &lt;no comment&gt;</p>""", await html.ReadToEndAsync());
    }

    [Fact]
    public async Task RemovingAFormStillBeingCreated_LeavesTheOtherFormsReachable()
    {
        var collection = new FormCollection();
        var creation = new TaskCompletionSource<IFormInternal>();
        // The creation task never completes until it is cancelled below, so "a" stays in creation.
        _ = collection.CreateOrIgnoreAsync("a", _ => creation.Task, default);
        // Remove runs on another thread while "a" is still being created.
        var removing = Task.Run(() => collection.Remove("a"));
        // Gives Remove time to start before the lookup.
        await Task.Delay(200);

        // Looking up another id must return within 5 seconds while the removal is pending. Wait
        // returns false on timeout instead of throwing.
        var reached = Task.Run(() => collection.GetForm("b")).Wait(TimeSpan.FromSeconds(5));
        // Cancelling the creation lets Remove finish, so the awaited task completes.
        creation.SetCanceled();
        await removing;
        Assert.True(reached);
    }

    /// <summary>A new field report, activated for editing, whose sends the gateway answers in turn.</summary>
    internal static IForm NewReport(RecordsTestHost host, Gateway gateway, params HttpStatusCode[] replies)
    {
        var form = host.Get<IFormsService>().CreateNewForm("fieldReport");
        // One reply per expected POST, answered in the order given.
        foreach (var reply in replies)
            gateway.Reply("POST", $"/records/v3/forms/{form.Id}", reply, "{}");
        form.Activate(ActivationReason.Edit);
        return form;
    }

    /// <summary>
    /// Throws InvalidCastException if the node at the path is not a text field.
    /// </summary>
    internal static ITextField Field(IForm form, string path) => (ITextField)form.FindNode(path)!;

    /// <summary>
    /// Matches posts by the method and path string and decodes each body as UTF-8 JSON.
    /// </summary>
    internal static IEnumerable<JObject> Sent(Gateway gateway, IForm form) => gateway.Received
        .Where(r => r.Request == $"POST /records/v3/forms/{form.Id}")
        .Select(r => JObject.Parse(Encoding.UTF8.GetString(r.Body)));
}

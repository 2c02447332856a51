using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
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

        var form = NewReport(host, gateway, HttpStatusCode.OK);
        Assert.True(Field(form, "main/summary").SetValueFromEdit("Stopped a car"));

        await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent);
        var sent = Sent(gateway, form).Single();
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

        var form = NewReport(host, gateway, HttpStatusCode.BadRequest, HttpStatusCode.OK);
        var statuses = new List<SendStatus>();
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
        var gateway = new Gateway();
        string id;
        await using (var first = new RecordsTestHost(_root, gateway))
        {
            await first.SignInAsync();
            var form = NewReport(first, gateway, HttpStatusCode.OK);
            id = form.Id;
            Field(form, "main/summary").SetValueFromEdit("Stopped a car");
            await RecordsTestHost.UntilAsync(() => form.SyncManager.SendStatus == SendStatus.Sent && form.SyncManager.SaveStatus == SaveStatus.Saved);
        }

        await using var second = new RecordsTestHost(_root, gateway);
        await second.SignInAsync();

        var loaded = second.Get<IFormsService>().GetForm(id);
        Assert.Equal("Stopped a car", Field(loaded, "main/summary").Value);
        Assert.Equal(SendStatus.Sent, loaded.SyncManager.SendStatus);
    }

    /// <summary>A new field report, activated for editing, whose sends the gateway answers in turn.</summary>
    internal static IForm NewReport(RecordsTestHost host, Gateway gateway, params HttpStatusCode[] replies)
    {
        var form = host.Get<IFormsService>().CreateNewForm("fieldReport");
        foreach (var reply in replies)
            gateway.Reply("POST", $"/records/v3/forms/{form.Id}", reply, "{}");
        form.Activate(ActivationReason.Edit);
        return form;
    }

    internal static ITextField Field(IForm form, string path) => (ITextField)form.FindNode(path)!;

    internal static IEnumerable<JObject> Sent(Gateway gateway, IForm form) => gateway.Received
        .Where(r => r.Request == $"POST /records/v3/forms/{form.Id}")
        .Select(r => JObject.Parse(Encoding.UTF8.GetString(r.Body)));
}

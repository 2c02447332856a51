/*
 * Checks that a note holding a text item and a photo item is both uploaded to the notes server and
 * saved locally as sent. The host signs in, and a note is created first so that its server id can
 * be used in the queued PUT replies. A photo evidence item gets its evidence key and content type
 * before it is added after the text. The test waits until both the live note and the repository's
 * stored copy report Sent. It then reads the last PUT body to check the item order and the
 * attachment's fields, and checks the stored note's attachments.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

public class NoteTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("records-notes").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task ANoteWithAPhoto_IsSavedAndUploaded()
    {
        var gateway = new Gateway();
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        // The note must exist before the replies are queued, because its ServerId is part of the
        // route they answer.
        var note = host.Get<INotesService>().CreateNote();
        // Sent once with both items, or first with the text alone and again with the photo.
        gateway.Reply("PUT", $"/notes/v1/notes/{note.ServerId}", HttpStatusCode.OK, "{}")
            .Reply("PUT", $"/notes/v1/notes/{note.ServerId}", HttpStatusCode.OK, "{}");
        var photo = host.Get<IEvidenceService>().GetOrCreateItem("photo-1", EvidenceType.Photo);
        // These values are what the uploaded attachment must carry as evidenceId and contentType.
        photo.UpdateFromDto(EvidenceKey.FromEvidence("evidence-1", reportNumber: null), DateTimeOffset.Parse("2026-12-18T09:30:00Z"), null, "image/jpeg");

        note.AddTextItem("Broken window at the back");
        note.AddMediaItem(photo);

        var repository = host.Get<ISavedNoteRepository>();
        // UntilAsync takes a synchronous predicate, so the repository lookup is blocked on inside
        // it; the saved copy may reach Sent after the live note does.
        await RecordsTestHost.UntilAsync(() => note.SendStatus == SendStatus.Sent
            && repository.TryGetAsync(note.ClientId).GetAwaiter().GetResult()?.SendStatus == SendStatus.Sent);
        // Only the last PUT is guaranteed to hold both items when the note was sent twice.
        var uploaded = JObject.Parse(Encoding.UTF8.GetString(gateway.Received.Last(r => r.Request.StartsWith("PUT /notes/")).Body));
        Assert.Equal(["text", "media"], uploaded["items"]!.Select(i => (string?)i["type"]));
        Assert.Equal("Broken window at the back", (string?)uploaded["items"]![0]!["text"]);
        var attachment = uploaded["attachments"]!.Single();
        Assert.Equal(("photo", "photo-1", "evidence-1", "image/jpeg"),
            ((string?)attachment["type"], (string?)attachment["attachmentId"], (string?)attachment["evidenceId"], (string?)attachment["contentType"]));
        var saved = await repository.TryGetAsync(note.ClientId);
        Assert.Equal(["photo-1"], saved.Note.Attachments.Select(a => a.AttachmentId));
        Assert.Equal(SendStatus.Sent, saved.SendStatus);
    }
}

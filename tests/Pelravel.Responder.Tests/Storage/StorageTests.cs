/*
 * Exercises the storage layer end to end in a temporary directory, using StorageTestHost with
 * either no encryption or AES. Every test loads global storage before session storage, then
 * writes, reads and deletes through repositories. The tests check that per-user data is separate
 * across unload and reload, that a failed write leaves nothing readable, and how encrypted streams
 * are laid out on disk. Other tests write storage with one host and reopen it with a second host
 * that has a different key, encryption setting or format, and expect loading to fail with a
 * specific inner exception.
 */
using System.Security.Cryptography;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;
using Xunit;
using static Pelravel.Responder.Tests.Storage.StorageTestHost;

namespace Pelravel.Responder.Tests.Storage;

public sealed class StorageTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes into its own temporary
    /// directory, and Dispose deletes that directory recursively afterwards.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-storage-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Theory]
    [InlineData("None")]
    [InlineData("Aes")]
    public async Task Notes_PerUserAndGlobal_AreWrittenReadBackAndDeleted(string encryption)
    {
        using var host = new StorageTestHost(_root, encryption);
        var global = host.NotesIn(RepositoryScope.Global);
        var user = host.NotesIn(RepositoryScope.UserInAgency);
        await host.Manager.LoadGlobalStorageAsync();
        await host.Manager.LoadSessionStorageAsync("agency", "alice");

        await global.PutAsync(new Note("1", "for everyone"));
        await user.PutAsync(new Note("2", "for alice"));

        Assert.Equal("for alice", (await user.GetAsync("2")).Text);
        // With encryption off, the note text can be found in some .dat file under the root, and
        // with AES it must appear in none, so one comparison covers both settings.
        var plainOnDisk = Directory.EnumerateFiles(_root, "*.dat", SearchOption.AllDirectories)
            .Any(file => File.ReadAllText(file).Contains("for alice"));
        Assert.Equal(encryption == "None", plainOnDisk);

        // Switching to another user in the same agency hides alice's note, while the global note
        // stays visible until it is removed.
        await host.Manager.UnloadSessionStorageAsync();
        await host.Manager.LoadSessionStorageAsync("agency", "bob");
        Assert.Null(await user.TryGetAsync("2"));
        Assert.Equal("for everyone", (await global.GetAsync("1")).Text);
        await global.RemoveAsync("1");
        Assert.Empty(await global.GetAllAsync());

        // Reloading alice's session brings her note back unchanged, so per-user data survives an
        // unload.
        await host.Manager.UnloadSessionStorageAsync();
        await host.Manager.LoadSessionStorageAsync("agency", "alice");
        Assert.Equal(new Note("2", "for alice"), await user.TryGetAsync("2"));
        await user.RemoveAsync("2");
        Assert.Null(await user.TryGetAsync("2"));
    }

    [Fact]
    public async Task CachedItem_WhoseWriteFailed_IsNotReadBack_AndIsWrittenWhenPutAgain()
    {
        using var host = new StorageTestHost(_root, "Aes");
        var draft = host.DraftNote();
        var note = new Note("1", "draft");
        await host.Manager.LoadGlobalStorageAsync();

        // No session is loaded yet, so the put throws, and after the session loads the value from
        // that failed put must not be returned.
        await Assert.ThrowsAnyAsync<Exception>(() => draft.PutAsync(note));
        await host.Manager.LoadSessionStorageAsync("agency", "alice");
        Assert.Null(await draft.TryGetAsync());

        await draft.PutAsync(note);
        // A fresh DraftNote instance reads the value, so the second put reached storage.
        Assert.Equal(note, await host.DraftNote().TryGetAsync());
    }

    [Fact]
    public async Task EncryptedStreams_UseXts_AndKeepTheirIdsAcrossSessions()
    {
        using var host = new StorageTestHost(_root, "Aes");
        var evidence = host.Services.GetRequiredService<Evidence>();
        await host.Manager.LoadGlobalStorageAsync();
        await host.Manager.LoadSessionStorageAsync("agency", "alice");
        var clip = RandomNumberGenerator.GetBytes(1000);

        await evidence.PutAsync(EvidenceKind.Video, "Clip/1", clip);
        // An id that differs only in case is kept as its own stream, as the id listing after the
        // reload shows.
        await evidence.PutAsync(EvidenceKind.Video, "clip/1", [1, 2, 3]);

        var file = Directory.GetFiles(Path.Combine(_root, "Agencies"), "Clip*", SearchOption.AllDirectories).Single();
        var stored = File.ReadAllBytes(file);
        // The file is a four-byte header followed by ciphertext of exactly the clip's length, so a
        // 1000-byte clip gives a 1004-byte file and encryption adds no padding.
        Assert.Equal(new byte[] { 0xca, 0xca, 0x00, 0x03 }, stored[..4]);
        Assert.Equal(clip.Length, stored.Length - 4);
        Assert.NotEqual(clip, stored[4..]);
        await using (var read = await evidence.OpenReadStreamAsync(EvidenceKind.Video, "Clip/1"))
        {
            // Seeking to 600 and reading 100 bytes must return exactly that plaintext range, so
            // the read stream decrypts from any position.
            read.Position = 600;
            var part = new byte[100];
            read.ReadExactly(part);
            Assert.Equal(clip[600..700], part);
        }

        // While unloaded, the session's ids are not listed, and after reloading they come back
        // with their exact case.
        await host.Manager.UnloadSessionStorageAsync();
        Assert.Empty(evidence.GetAllIds(EvidenceKind.Video));
        await host.Manager.LoadSessionStorageAsync("agency", "alice");
        Assert.Equal(new[] { "Clip/1", "clip/1" }, evidence.GetAllIds(EvidenceKind.Video).Order(StringComparer.Ordinal));
        Assert.Equal(new byte[] { 1, 2, 3 }, await evidence.GetAsync(EvidenceKind.Video, "clip/1"));

        await evidence.RemoveAsync(EvidenceKind.Video, "Clip/1");
        Assert.False(evidence.IdExists(EvidenceKind.Video, "Clip/1"));
        // Removing by id also deletes the backing file.
        Assert.False(File.Exists(file));
    }

    [Fact]
    public async Task EncryptedStorage_OpenedWithAnotherKey_FailsToLoad()
    {
        using (var writer = new StorageTestHost(_root, "Aes", keySeed: "first"))
        {
            await writer.Manager.LoadGlobalStorageAsync();
        }

        using var reader = new StorageTestHost(_root, "Aes", keySeed: "second");
        var error = await Assert.ThrowsAsync<StorageException>(reader.Manager.LoadGlobalStorageAsync);
        // Depending on where the wrong key first shows, the inner error is either a cryptographic
        // failure or unreadable JSON, and both arrive wrapped in StorageException.
        Assert.True(error.InnerException is CryptographicException or JsonException, error.ToString());
    }

    [Fact]
    public async Task PlainStorage_OpenedWithEncryptionOn_FailsOnTheMissingMagicNumber()
    {
        // Storage written without encryption lacks the header that the AES reader checks first.
        using (var writer = new StorageTestHost(_root, "None"))
        {
            await writer.Manager.LoadGlobalStorageAsync();
        }

        using var reader = new StorageTestHost(_root, "Aes");
        var error = await Assert.ThrowsAsync<StorageException>(reader.Manager.LoadGlobalStorageAsync);
        Assert.IsType<UnsupportedMagicNumberException>(error.InnerException);
    }

    [Fact]
    public async Task StorageOfAnotherFormat_IsRefusedWithBothFormats()
    {
        using (var writer = new StorageTestHost(_root, "None"))
        {
            await writer.Manager.LoadGlobalStorageAsync();
            // Replaces the stored format record with an older version, so the next host sees a
            // mismatch and reports both formats in the same text layout.
            await writer.Services.GetRequiredService<IObjectDatabase>()
                .PutAsync(RepositoryScope.Global, ["Meta"], "Format", new DatabaseFormat { Database = "Json", Version = "1.0.0.0" });
        }

        using var reader = new StorageTestHost(_root, "None");
        var error = await Assert.ThrowsAsync<DatabaseFormatException>(reader.Manager.LoadGlobalStorageAsync);
        Assert.Equal("Database: Json Version: 2.1.0.0", error.ExpectedFormat);
        Assert.Equal("Database: Json Version: 1.0.0.0", error.ActualFormat);
    }

    [Fact]
    public async Task EncryptedLogs_AreWrittenInChunks_AndACutLastChunkIsSkipped()
    {
        using var host = new StorageTestHost(_root, "Aes");
        await host.Manager.LoadGlobalStorageAsync();
        var encryption = host.Services.GetRequiredService<IStreamEncryption>();
        var log = new MemoryStream();
        // The flush between the two writes ends a chunk, so the output holds two chunks, and
        // cutting the last three bytes damages only the second chunk, which decryption then skips
        // instead of failing.
        await using (var writer = new StreamWriter(encryption.CreateEncryptingStream(log, EncryptedContentType.Logs, RepositoryScope.Global)))
        {
            await writer.WriteAsync("first\n");
            await writer.FlushAsync();
            await writer.WriteAsync("second\n");
        }

        string Decrypt(byte[] bytes) =>
            new StreamReader(encryption.CreateDecryptingStream(new MemoryStream(bytes), EncryptedContentType.Logs, RepositoryScope.Global)).ReadToEnd();
        var written = log.ToArray();
        Assert.Equal("first\nsecond\n", Decrypt(written));
        Assert.Equal("first\n", Decrypt(written[..^3]));
    }
}

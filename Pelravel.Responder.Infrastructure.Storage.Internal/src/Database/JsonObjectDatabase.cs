/*
 * Stores typed objects as encrypted JSON. Every call is delegated to a stream database, and the
 * streams it hands over are wrapped with the stream encryption for the given scope. A write
 * serializes the value with the Newtonsoft settings and sends the text through an encrypting
 * stream. A read runs the reverse path: it decrypts the stream, reads it to the end and
 * deserializes. Contains and remove calls pass straight through without touching encryption, and
 * the reported database format is fixed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Database;

public class JsonObjectDatabase : IObjectDatabase
{
    /// <summary>
    /// Reported as the format version by GetDatabaseFormatAsync, whatever scope is passed.
    /// </summary>
    private const string DatabaseFormatVersion = "2.1.0.0";

    private readonly IStreamDatabase _streamDatabase;
    private readonly IStreamEncryption _streamEncryption;
    private readonly ILogger<JsonObjectDatabase> _logger;
    private readonly DatabaseFormat _databaseFormat;

    public JsonObjectDatabase(IStreamDatabase streamDatabase, IStreamEncryption streamEncryption, ILogger<JsonObjectDatabase> logger)
    {
        _streamDatabase = streamDatabase;
        _streamEncryption = streamEncryption;
        _logger = logger;
        _databaseFormat = new DatabaseFormat()
        {
            Database = "Json",
            Version = DatabaseFormatVersion,
        };
    }

    public Task<DatabaseFormat> GetDatabaseFormatAsync(RepositoryScope scope)
    {
        return Task.FromResult(_databaseFormat);
    }

    public Task PutAsync<T>(RepositoryScope scope, string[] path, string id, T value)
    {
        // The callback receives the stream database's own stream. Serialization and encryption
        // happen inside the callback, so the stream database only receives what the encrypting
        // stream emits.
        return _streamDatabase.PutAsync(scope, path, id, stream => WriteJsonAsync(stream, value, scope));
    }

    public Task<T> TryGetAsync<T>(RepositoryScope scope, string[] path, string id)
    {
        return _streamDatabase.TryGetAsync(scope, path, id, (s) => ReadJsonAsync<T>(s, scope));
    }

    public Task<T> GetAsync<T>(RepositoryScope scope, string[] path, string id)
    {
        return _streamDatabase.GetAsync(scope, path, id, (s) => ReadJsonAsync<T>(s, scope));
    }

    public Task<bool> ContainsAsync<T>(RepositoryScope scope, string[] path, string id)
    {
        return _streamDatabase.ContainsAsync(scope, path, id);
    }

    public async Task<IEnumerable<T>> GetAllAsync<T>(RepositoryScope scope, string[] path)
    {
        return await _streamDatabase.GetAllAsync(scope, path, (s) => ReadJsonAsync<T>(s, scope));
    }

    public Task RemoveAsync<T>(RepositoryScope scope, string[] path, string id)
    {
        return _streamDatabase.RemoveAsync(scope, path, id);
    }

    public Task RemoveAllAsync<T>(RepositoryScope scope, string[] path)
    {
        return _streamDatabase.RemoveAllAsync(scope, path);
    }

    private async Task WriteJsonAsync<T>(Stream stream, T value, RepositoryScope scope)
    {
        await using var encryptedStream = _streamEncryption.CreateEncryptingStream(stream, EncryptedContentType.Json, scope);
        
        var json = ToJsonString(value);
        
        // Declared after the encrypting stream, so it is disposed first. Its buffered text is
        // flushed into the encrypting stream before that stream is disposed and completes its
        // output.
        await using var writer = new StreamWriter(encryptedStream);
        await writer.WriteAsync(json);
    }

    /// <summary>
    /// A subclass may override serialization, but reads still deserialize with SerializerSettings,
    /// so an override must produce JSON those settings can read back.
    /// </summary>
    protected virtual string ToJsonString<T>(T value)
    {
        return JsonConvert.SerializeObject(value, SerializerSettings);
    }

    private async Task<T> ReadJsonAsync<T>(Stream stream, RepositoryScope scope)
    {
        await using var decryptedStream = _streamEncryption.CreateDecryptingStream(stream, EncryptedContentType.Json, scope);
        
        using var reader = new StreamReader(decryptedStream);
            
        var json = await reader.ReadToEndAsync();
        
        return JsonConvert.DeserializeObject<T>(json, SerializerSettings);
    }

    /// <summary>
    /// Evaluated on each access. Reads and writes both use it so that a round trip deserializes
    /// what was serialized.
    /// </summary>
    private JsonSerializerSettings SerializerSettings => NewtonsoftSerializerSettings.DefaultSettings();
}

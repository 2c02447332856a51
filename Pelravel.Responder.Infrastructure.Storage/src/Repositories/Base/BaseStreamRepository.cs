/*
 * Stores and reads byte streams under the path area/typeName plus an id within a repository scope.
 * Writes pass through an encrypting stream and reads through a decrypting one. The byte-array,
 * plain-reader and generic GetAsync overloads all end in GetAsyncDecrypting, and the byte-array
 * PutAsync ends in the writer-based PutAsync. Each public operation opens a logging scope tagged
 * with the database scope and stream type name, logs start and then success or failure, and
 * rethrows errors. Subclasses supply IdExists and GetAllIds, and they can react to completed puts
 * and removals through the OnPut, OnRemove and OnAllRemoved hooks.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

/// <summary>
/// Abstract base class for repositories for streams which may be encrypted.
/// </summary>
/// <typeparam name="TType">The type designator for the streams</typeparam>
public abstract class BaseStreamRepository<TType> : IStreamRepository<TType>
{
    private readonly RepositoryScope _scope;
    private readonly IStreamDatabase _database;
    private readonly IStreamEncryption _streamEncryption;
    private readonly string _area;
    protected readonly ILogger _logger;

    /// <summary>
    /// Left to subclasses; nothing in this class calls IdExists or GetAllIds.
    /// </summary>
    public abstract bool IdExists(TType type, string id);

    public abstract IEnumerable<string> GetAllIds(TType type);

    protected BaseStreamRepository(RepositoryScope scope, IStreamDatabase database, IStreamEncryption streamEncryption, string area, ILogger logger)
    {
        _scope = scope;
        _database = database;
        _streamEncryption = streamEncryption;
        _area = area;
        _logger = logger;
    }

    /// <summary>
    /// Wraps the array in a writer delegate, so byte input takes the same encrypted and logged path
    /// as stream writers.
    /// </summary>
    public virtual Task PutAsync(TType type, string id, byte[] bytes) =>
        PutAsync(type, id, s => WriteBytesAsync(s, bytes));

    /// <summary>
    /// By default the type name is the value's ToString, so an enum member gives its name. The
    /// null-forgiving operators assume type is not null. This name becomes the second path segment
    /// and the streamType log property.
    /// </summary>
    protected virtual string ToTypeName(TType type) =>
        type!.ToString()!;

    public virtual async Task PutAsync(TType type, string id, Func<Stream, Task> writer)
    {
        var typeName = ToTypeName(type);
        using var logScope = BeginDatabaseScope(s => s.WriteItemOperation().ItemId(id), typeName);
        _logger.LogStartOperation("Putting {streamType} into stream repository", typeName);
        try
        {
            // The path always has two segments, area and then type name, so streams of different
            // types that share an id are stored apart.
            var typePath = new string[] { _area, typeName };
            // The database passes its raw target stream to WriteEncryptedAsync, which layers
            // encryption over it before the caller's writer sees it.
            await _database.PutAsync(_scope, typePath, id, s => WriteEncryptedAsync(s, writer));
            // The hook runs only after the database write returns without throwing, so a failed
            // put never reaches OnPut.
            OnPut(type, id);
            _logger.LogEndOperationSuccess("Successfully put {streamType} into stream repository", typeName);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error putting {streamType} into stream repository", typeName);
            throw;
        }
    }

    public virtual Task<byte[]> GetAsync(TType type, string id) =>
        GetAsync(type, id, ReadBytesAsync);

    /// <summary>
    /// Unlike the GetAsync overloads, this returns the stream itself and does not dispose it, so
    /// disposing it falls to the caller.
    /// </summary>
    public async Task<Stream> OpenReadStreamAsync(TType type, string id)
    {
        var typeName = ToTypeName(type);
        using var logScope = BeginDatabaseScope(s => s.ReadItemOperation(id), typeName);
        _logger.LogStartOperation("Getting {streamType} stream from stream repository", typeName);
        try
        {
            var typePath = new string[] { _area, typeName };
            var storedStream = await _database.OpenReadStreamAsync(_scope, typePath, id);
            var decryptingStream = _streamEncryption.CreateDecryptingStream(storedStream, EncryptedContentType.Stream, _scope);
            // If the decrypting stream cannot seek, it is replaced by an in-memory copy.
            var seekableStream = await ToSeekableReadStreamAsync(decryptingStream);
            _logger.LogEndOperationSuccess("Successfully got {streamType} stream from stream repository", typeName);
            return seekableStream;
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting {streamType} stream from stream repository", typeName);
            throw;
        }
    }

    /// <summary>
    /// Seekable streams pass through unchanged. Otherwise the whole content is buffered: a 5 MB
    /// decrypted stream becomes a 5 MB MemoryStream rewound to position 0. The original sequential
    /// stream is disposed after the copy.
    /// </summary>
    private async Task<Stream> ToSeekableReadStreamAsync(Stream stream)
    {
        if (stream.CanSeek)
        {
            return stream;
        }

        await using (var sequentialStream = stream)
        {
            var memoryStream = new MemoryStream();
            await sequentialStream.CopyToAsync(memoryStream);
            memoryStream.Position = 0;
            return memoryStream;
        }
    }

    /// <summary>
    /// Adapts a reader that returns nothing to the generic overload by returning a null
    /// placeholder, which is then discarded.
    /// </summary>
    public virtual Task GetAsync(TType type, string id, Func<Stream, Task> reader) =>
        GetAsync(type, id, async stream => { await reader(stream); return default(object)!; });

    public virtual Task<T> GetAsync<T>(TType type, string id, Func<Stream, Task<T>> reader) =>
        GetAsyncDecrypting(type, id, reader);

    public virtual async Task<T> GetAsyncDecrypting<T>(TType type, string id, Func<Stream, Task<T>> reader)
    {
        var typeName = ToTypeName(type);
        using var logScope = BeginDatabaseScope(s => s.ReadItemOperation(id), typeName);
        _logger.LogStartOperation("Getting {streamType} from stream repository", typeName);
        try
        {
            var typePath = new string[] { _area, typeName };
            // The reader runs inside the database callback, and ReadEncryptedAsync disposes the
            // decrypting stream once the reader returns. The reader must therefore finish
            // consuming the stream before its task completes.
            var result = await _database.GetAsync(_scope, typePath, id, s => ReadEncryptedAsync(s, reader));
            _logger.LogEndOperationSuccess("Successfully got {streamType} from stream repository", typeName);
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error getting {streamType} from stream repository", typeName);
            throw;
        }
    }

    public virtual async Task RemoveAsync(TType type, string id)
    {
        var typeName = ToTypeName(type);
        using var logScope = BeginDatabaseScope(s => s.RemoveItemOperation(id), typeName);
        _logger.LogStartOperation("Removing {streamType} stream from repository", typeName);
        try
        {
            var typePath = new string[] { _area, typeName };
            await _database.RemoveAsync(_scope, typePath, id);
            // OnRemove runs only after the database removal succeeds.
            OnRemove(type, id);
            _logger.LogEndOperationSuccess("Successfully removed {streamType} stream from repository", typeName);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error removing {streamType} from stream repository", typeName);
            throw;
        }
    }

    public virtual async Task RemoveAllAsync(TType type)
    {
        var typeName = ToTypeName(type);
        using var logScope = BeginDatabaseScope(s => s.RemoveAllOperation(), typeName);
        _logger.LogStartOperation("Removing all {streamType} from stream repository", typeName);
        try
        {
            var typePath = new string[] { _area, typeName };
            await _database.RemoveAllAsync(_scope, typePath);
            // OnAllRemoved runs only after every stream of the type has been removed without
            // error.
            OnAllRemoved(type);
            _logger.LogEndOperationSuccess("Successfully removed all {streamType} from stream repository", typeName);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error removing all {streamType} from stream repository", typeName);
            throw;
        }
    }

    private async Task WriteEncryptedAsync(Stream stream, Func<Stream, Task> writer)
    {
        // await using disposes the encrypting wrapper as soon as the writer finishes, still inside
        // the database's write callback.
        await using var encryptedStream = _streamEncryption.CreateEncryptingStream(stream, EncryptedContentType.Stream, _scope);
        await writer(encryptedStream);
    }

    private async Task<T> ReadEncryptedAsync<T>(Stream stream, Func<Stream, Task<T>> reader)
    {
        await using var decryptedStream = _streamEncryption.CreateDecryptingStream(stream, EncryptedContentType.Stream, _scope);
        return await reader(decryptedStream);
    }

    /// <summary>
    /// Writes the whole array from offset 0 to its full length.
    /// </summary>
    private Task WriteBytesAsync(Stream stream, byte[] bytes) => stream.WriteAsync(bytes, 0, bytes.Length);

    /// <summary>
    /// Reads the decrypted stream to its end into a byte array.
    /// </summary>
    private async Task<byte[]> ReadBytesAsync(Stream stream) => await stream.ReadToEndAsync();

    /// <summary>
    /// Lists ids straight from the database under the same two-segment path, with no logging scope
    /// and no decryption.
    /// </summary>
    protected Task<IReadOnlyCollection<string>> ListIdsAsync(TType type)
    {
        var typeName = ToTypeName(type);
        var typePath = new string[] { _area, typeName };
        return _database.ListIdsAsync(_scope, typePath);
    }

    /// <summary>
    /// The database scope and streamType properties are set before the caller's operation-specific
    /// settings, so every message logged during the operation carries them.
    /// </summary>
    protected IDisposable BeginDatabaseScope(Action<ILogScope> configureScopeAction, string typeName)
    {
        return _logger.NewScope(s =>
        {
            s.DatabaseScope(_scope);
            s.AddProperty("streamType", typeName);
            configureScopeAction(s);
        }, true);
    }

    /// <summary>
    /// Default no-op; BaseStreamRepositoryWithIds overrides these hooks to keep its id cache
    /// current.
    /// </summary>
    protected virtual void OnPut(TType type, string id) { }

    protected virtual void OnRemove(TType type, string id) { }

    protected virtual void OnAllRemoved(TType type) { }
}

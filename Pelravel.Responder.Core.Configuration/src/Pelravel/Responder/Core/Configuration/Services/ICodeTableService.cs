using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.Configuration.Services;

/// <summary>
/// Manages "Code Tables" that have their items stored on the server.
/// These Code Tables are made available to the user as searchable options
/// alongside "Code Tables" that are embedded in the spec.
/// </summary>
public interface ICodeTableService : IServerProvisioningComponent
{
    /// <summary>
    /// All Code Tables that have been added (including fetched) using <see cref="AddCodeTableAsync"/>
    /// that haven't had their contents fetched from the server yet.
    /// </summary>
    IReadOnlyCollection<string> OutstandingCodeTableNames { get; }

    /// <summary>
    /// Includes the given code table in the list of code tables exposed by <see cref="GetCodeTable"/> and <see cref="GetCodeTableAsync"/>
    /// and ensures that its items are kept up to date with the server.
    /// 
    /// The new code table's items will be "fetched" the first time that
    /// <see cref="ISerialNumbersService.IsProvisioned"/> or <see cref="ISerialNumbersService.WaitUntilProvisionedAsync"/> tells us that the server is
    /// provisioned.
    /// </summary>
    /// <exception cref="NotPermittedException">If the current user hasn't got permission to read the code table</exception>
    /// <exception cref="InvalidOperationException">We have a problem with our request</exception>
    Task AddCodeTableAsync(CodeTable codeTable);

    /// <summary>
    /// The Code Table with the given ID, if it exists synchronously.
    /// This method will never block on app state, unlike <see cref="GetCodeTableAsync"/>
    /// which waits for the service to be initialized before letting callers know that a
    /// code table isn't found.
    /// </summary>
    /// <returns>
    /// The code table the user requested, or <see langword="null"/> if the user isn't allowed to access it
    /// or we haven't provisioned this device yet.
    /// </returns>
    CodeTable? GetCodeTable(String codeTableId);

    /// <summary>
    /// The Code Table with the given ID, as long as the user has permission to access it.
    /// </summary>
    /// <remarks>
    /// This method waits until the app is initialized before deciding whether or not a
    /// code table actually exists, so callers shouldn't call it from long running background tasks.
    /// </remarks>
    /// <exception cref="NotPermittedException">If the current user hasn't got permission to access the Code Table</exception>
    Task<CodeTable?> GetCodeTableAsync(string codeTableId, CancellationToken cancellationToken);
}

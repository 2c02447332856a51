/*
 * Fetches one person, vehicle, organization or property record by id from the default RMS. Each
 * call accepts a token to cancel the request and returns a task that yields a single search
 * result. The four methods share the same shape and differ only in the entity kind, so the caller
 * picks the method that matches the entity type it already knows.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityRetrievalService
{
    /// <summary>
    /// Fetch a person by ID from a default RMS and return all the entity's associated data.
    /// </summary>
    /// <param name="id">The id of the person being retrieved.</param>
    /// <param name="cancellationToken">The token used to cancel the request.</param>
    /// <returns>A task which returns the search results.</returns>
    public Task<IEntitySearchResult> GetPerson(string id, CancellationToken cancellationToken);

    /// <summary>
    /// Fetch a vehicle by ID from a default RMS and return all the entity's associated data.
    /// </summary>
    /// <param name="id">The id of the vehicle being retrieved.</param>
    /// <param name="cancellationToken">The token used to cancel the request.</param>
    /// <returns>A task which returns the search results.</returns>
    public Task<IEntitySearchResult> GetVehicle(string id, CancellationToken cancellationToken);

    /// <summary>
    /// Fetch an organization by ID from a default RMS and return all the entity's associated data.
    /// </summary>
    /// <param name="id">The id of the organization being retrieved.</param>
    /// <param name="cancellationToken">The token used to cancel the request.</param>
    /// <returns>A task which returns the search results.</returns>
    public Task<IEntitySearchResult> GetOrganization(string id, CancellationToken cancellationToken);

    /// <summary>
    /// Fetch a property by ID from a default RMS and return all the entity's associated data.
    /// </summary>
    /// <param name="id">The id of the property being retrieved.</param>
    /// <param name="cancellationToken">The token used to cancel the request.</param>
    /// <returns>A task which returns the search results.</returns>
    public Task<IEntitySearchResult> GetProperty(string id, CancellationToken cancellationToken);
}

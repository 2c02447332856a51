namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityRetrievalService
{
    /// <summary>
    /// Asynchronously gets a Person.
    /// </summary>
    /// <param name="id">The Person's id</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The requested Person</returns>
    Task<IEntitySearchResult> GetPerson(string id, CancellationToken cancellationToken);

    /// <summary>
    /// Asynchronously gets a Vehicle.
    /// </summary>
    /// <param name="id">The Vehicle's id</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The requested Vehicle</returns>
    Task<IEntitySearchResult> GetVehicle(string id, CancellationToken cancellationToken);
}

using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
/// Contains information and provides access to the results of an entity search.
/// </summary>
public interface IEntitySearch
{
    /// <summary>
    ///     Event used to notify the `State` of the search has changed.
    /// </summary>
    event EventHandler? StateChanged;
    event EventHandler? CompleteStatusChanged;

    /// <summary>
    ///     The current progress of the search process.
    /// </summary>
    EntitySearchState State { get; }

    /// <summary>
    ///     A value denoting whether the search process is complete.
    /// </summary>
    bool IsComplete { get; }

    IEntitySearchResults? Results { get; }
    IIssue? SearchIssue { get; }
}

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
///     Denotes the progress of an entity's search process
/// </summary>
public enum EntitySearchState
{
    /// <summary>
    ///     No search has been run.
    /// </summary>
    None,

    /// <summary>
    ///     The entity is currently running a search.
    /// </summary>
    Searching,

    /// <summary>
    ///     The search has completed but the entity is unlinked.
    /// </summary>
    SearchComplete,

    /// <summary>
    ///     The entity is linked to an existing record.
    /// </summary>
    Linked,

    /// <summary>
    ///     The entity is manually unlinked.
    /// </summary>
    Dismissed,

    /// <summary>
    ///     The search request failed.
    /// </summary>
    Failed
}

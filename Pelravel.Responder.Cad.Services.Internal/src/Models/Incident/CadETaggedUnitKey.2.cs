namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <summary>
/// Describes a type used to identify a unit with an entity tag.
/// </summary>
/// <param name="unitId">The unique identifier of the unit.</param>
/// <param name="eTag">The eTag associated with the unit.</param>
public class CadETaggedUnitKey(string unitId, string eTag)
{
    #region Public Properties

    /// <summary>
    /// The unique identifier of the unit.
    /// </summary>
    public string UnitId => unitId;

    /// <summary>
    /// An opaque token that changes whenever the record is modified.
    /// Used to detect conflicting concurrent updates (optimistic concurrency) and to avoid applying stale changes.
    /// </summary>
    public string ETag => eTag;

    #endregion
}

/*
 * Wraps a set of associated records with a count and a has-records flag, and offers one shared
 * empty instance.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class AssociatedRecords : IAssociatedRecords
{
    /// <summary>
    /// A single shared instance with no records and HasRecords false.
    /// </summary>
    public static readonly AssociatedRecords Empty = new();

    public AssociatedRecords(IReadOnlyCollection<AssociatedRecord> associatedRecords)
    {
        // Count and HasRecords are computed once here. Records keeps the caller's collection
        // itself, not a copy, so later changes to it are not reflected in these two values.
        Count = associatedRecords.Count;
        HasRecords = Count > 0;
        Records = associatedRecords;
    }

    private AssociatedRecords()
    {
        HasRecords = false;
        Count = 0;
        Records = new List<IAssociatedRecord>();
    }

    public bool HasRecords { get; }

    public int Count { get; }

    public IReadOnlyCollection<IAssociatedRecord> Records { get; }
}

/*
 * Holds a result's associated records, with HasRecords and Count as shortcuts.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public interface IAssociatedRecords
{
    bool HasRecords { get; }
    int Count { get; }

    IReadOnlyCollection<IAssociatedRecord> Records { get; }
}

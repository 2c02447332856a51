namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

/// <summary>
/// The sort order used by SortDescription; Ascending is the default.
/// </summary>
public enum SortDirection
{
    Ascending,
    Descending
}

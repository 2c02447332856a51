namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;
public enum SortDirection
{
    Ascending,
    Descending
}

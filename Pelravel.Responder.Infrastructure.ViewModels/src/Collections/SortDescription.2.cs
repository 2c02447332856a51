namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public class SortDescription
{
    public SortDescription(string propertyName, SortDirection sortDirection = SortDirection.Ascending)
    {
        PropertyName = propertyName;
        SortDirection = sortDirection;
    }

    public string PropertyName { get; }

    public SortDirection SortDirection { get; }

}

/*
 * A titled group of label and value rows that a result card shows as a unit.
 */
using System.Collections.ObjectModel;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class BarcodeResultDetails : ObservableCollection<BarcodeResultDetail>
{
    /// <summary>
    /// The title is optional and stays null when none is given. Rows are added through the
    /// collection's Add, which is how the collection initializers fill it.
    /// </summary>
    public BarcodeResultDetails(string? title = null)
    {
        Title = title;
    }

    public string? Title { get; }
}

/*
 * Only loads this response control's XAML markup at construction; no state, handlers or logic live
 * here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class AssociatedRecordsResponseView : UserControl
{
    public AssociatedRecordsResponseView() => InitializeComponent();
}

/*
 * Code-behind limited to InitializeComponent, which loads the control's XAML markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class CqSearchResponseView : UserControl
{
    public CqSearchResponseView() => InitializeComponent();
}

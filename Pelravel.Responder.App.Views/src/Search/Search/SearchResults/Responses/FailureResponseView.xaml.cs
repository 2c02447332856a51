/*
 * Construction loads the XAML markup; this code-behind holds no logic of its own.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class FailureResponseView : UserControl
{
    public FailureResponseView() => InitializeComponent();
}

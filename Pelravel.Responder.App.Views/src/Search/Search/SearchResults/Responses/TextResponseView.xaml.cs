/*
 * Code-behind whose only work is loading this control's XAML markup at construction.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class TextResponseView : UserControl
{
    public TextResponseView() => InitializeComponent();
}

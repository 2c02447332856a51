/*
 * Construction just loads the XAML markup; this class holds no logic of its own.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResult;

public partial class CompoundSearchResultView : UserControl
{
    public CompoundSearchResultView() => InitializeComponent();
}

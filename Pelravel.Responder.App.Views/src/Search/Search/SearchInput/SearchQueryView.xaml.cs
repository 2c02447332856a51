/*
 * Only loads this control's XAML markup at construction; it holds no state or event handlers.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchInput;

public partial class SearchQueryView : UserControl
{
    public SearchQueryView() => InitializeComponent();
}

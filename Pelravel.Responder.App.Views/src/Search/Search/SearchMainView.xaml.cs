/*
 * Code-behind that only loads the control's XAML layout when constructed; nothing else runs here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search;

public partial class SearchMainView : UserControl
{
    public SearchMainView() => InitializeComponent();
}

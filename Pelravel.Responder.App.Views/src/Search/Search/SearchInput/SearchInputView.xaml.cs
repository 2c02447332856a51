/*
 * Code-behind that only calls InitializeComponent, loading the control's XAML markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchInput;

public partial class SearchInputView : UserControl
{
    public SearchInputView() => InitializeComponent();
}

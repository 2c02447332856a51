/*
 * Construction loads the form's XAML layout; the code-behind adds no behavior of its own.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchInput;

public partial class SearchInputFormView : UserControl
{
    public SearchInputFormView() => InitializeComponent();
}

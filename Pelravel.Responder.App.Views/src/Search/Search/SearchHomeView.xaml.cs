/*
 * Code-behind whose only work is loading this control's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search;

public partial class SearchHomeView : UserControl
{
    public SearchHomeView() => InitializeComponent();
}

/*
 * Code-behind limited to loading the form's XAML markup at construction, with no fields or
 * handlers.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchInput;

public partial class StateLinkAuthenticationFormView : UserControl
{
    public StateLinkAuthenticationFormView() => InitializeComponent();
}

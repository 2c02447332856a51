/*
 * WPF user control code-behind; constructing it only runs InitializeComponent, which loads the
 * markup.
 */
namespace Pelravel.Responder.Search.Views.Search.SearchInput;

/// <summary>
/// Interaction logic for StateLinkAuthenticationFormView.xaml
/// </summary>
public partial class StateLinkAuthenticationFormView : System.Windows.Controls.UserControl {
    public StateLinkAuthenticationFormView() {
        this.InitializeComponent();
    }
}

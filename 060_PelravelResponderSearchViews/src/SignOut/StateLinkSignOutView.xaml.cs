namespace Pelravel.Responder.Search.Views.SignOut;

/// <summary>
/// Interaction logic for StateLinkSignOutView.xaml
/// </summary>
public partial class StateLinkSignOutView : System.Windows.Controls.UserControl {
    public StateLinkSignOutView() {
        this.InitializeComponent();
    }
}

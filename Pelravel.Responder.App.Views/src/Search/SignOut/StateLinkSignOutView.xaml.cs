namespace Pelravel.Responder.App.Views.Search.SignOut;

/// <summary>
/// Interaction logic for StateLinkSignOutView.xaml
/// </summary>
public partial class StateLinkSignOutView : System.Windows.Controls.UserControl {
    public StateLinkSignOutView() {
        this.InitializeComponent();
    }
}

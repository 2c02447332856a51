using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadPreviousIncidentDialogView.xaml
/// </summary>
public partial class CadPreviousIncidentDialogView : UserControl
{
    public CadPreviousIncidentDialogView() => InitializeComponent();
}

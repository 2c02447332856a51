/*
 * Code-behind for the previous-incident dialog; its layout and base type come from the XAML half
 * of this partial class.
 */
namespace Pelravel.Responder.App.Views.Cad.Incidents
{
    /// <summary>
    /// Interaction logic for CadPreviousIncidentDialogView.xaml
    /// </summary>
    public partial class CadPreviousIncidentDialogView 
    {
        public CadPreviousIncidentDialogView()
        {
            InitializeComponent();
        }
    }
}

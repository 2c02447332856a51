using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views
{
    /// <summary>
    /// Interaction logic for CadUnitView.xaml
    /// </summary>
    public partial class CadUnitView : UserControl
    { 
        public CadUnitView()
        {
            InitializeComponent();
        }
    }
}

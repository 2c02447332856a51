using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views
{
    /// <summary>
    /// Interaction logic for CadUnitsView.xaml
    /// </summary>
    public partial class CadUnitsView : UserControl
    {
        public CadUnitsView()
        {
            InitializeComponent();
        }
    }
}

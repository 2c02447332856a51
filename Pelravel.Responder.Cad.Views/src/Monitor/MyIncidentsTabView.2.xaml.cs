/*
 * Code-behind for a Monitor user control with no logic of its own; the constructor only loads its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Cad.Views.Monitor
{
    /// <summary>
    /// Interaction logic for MyIncidentsTabView.xaml
    /// </summary>
    public partial class MyIncidentsTabView : UserControl
    {
        public MyIncidentsTabView()
        {
            InitializeComponent();
        }
    }
}

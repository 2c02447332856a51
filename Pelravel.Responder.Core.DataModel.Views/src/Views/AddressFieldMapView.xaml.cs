/*
 * Code-behind for the address map view, whose constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Views;
/// <summary>
/// Interaction logic for AddressFieldMapView.xaml
/// </summary>
public partial class AddressFieldMapView : UserControl
{
    public AddressFieldMapView()
    {
        this.InitializeComponent();
    }
}

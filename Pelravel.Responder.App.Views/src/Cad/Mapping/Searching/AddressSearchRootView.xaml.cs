/*
 * Loads the root address search view from markup; no other logic lives here.
 */
namespace Pelravel.Responder.App.Views.Cad.Mapping.Searching;

/// <summary>
/// Interaction logic for AddressSearchRootView.xaml
/// </summary>
public partial class AddressSearchRootView
{
    public AddressSearchRootView()
    {
        InitializeComponent();
    }
}

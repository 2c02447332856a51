/*
 * Loads the address search detail panel from markup, with no further code-behind.
 */
namespace Pelravel.Responder.App.Views.Cad.Mapping.Searching;

/// <summary>
/// Interaction logic for AddressSearchDetailView.xaml
/// </summary>
public partial class AddressSearchDetailView
{
    public AddressSearchDetailView()
    {
        InitializeComponent();
    }
}

/*
 * Loads the address search view from its markup; the constructor only calls InitializeComponent
 * and adds no handlers.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Cad.Mapping.Searching;

/// <summary>
/// Interaction logic for AddressSearchView.xaml
/// </summary>
public partial class AddressSearchView
{
    public AddressSearchView()
    {
        InitializeComponent();
    }
}

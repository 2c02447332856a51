/*
 * Loads the map selection group markup, with no added code-behind logic.
 */
namespace Pelravel.Responder.App.Views.Cad.Mapping;

public partial class CadSelectionGroupView
{
    public CadSelectionGroupView()
    {
        InitializeComponent();
    }
}

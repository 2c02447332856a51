using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.Views.Main.Menus;

/// <summary>
/// Create Menu - Contains the set of specific Create menu items that are relevant to the active State Path.
/// </summary>
public partial class CreateDialogView : UserControl
{
    public CreateDialogView()
    {
        InitializeComponent();
    }
}

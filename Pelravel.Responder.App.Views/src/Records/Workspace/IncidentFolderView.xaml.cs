/*
 * Code-behind whose constructor only loads this control's XAML markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Workspace;

public partial class IncidentFolderView : UserControl
{
    public IncidentFolderView()
    {
        InitializeComponent();
    }
}

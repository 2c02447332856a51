/*
 * Code-behind for an XAML-defined control; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Workspace;

public partial class IncidentFolderTodoView : UserControl
{
    public IncidentFolderTodoView()
    {
        InitializeComponent();
    }
}

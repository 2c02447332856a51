using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Main content view for the Records workspace.
/// </summary>
public partial class WorkspaceView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="WorkspaceView"/>.
    /// </summary>
    public WorkspaceView()
    {
        InitializeComponent();
    }
}

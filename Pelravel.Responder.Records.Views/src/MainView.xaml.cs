using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Main hub view for record navigation and media access.
/// </summary>
public partial class MainView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="MainView"/>.
    /// </summary>
    public MainView()
    {
        InitializeComponent();
    }
}

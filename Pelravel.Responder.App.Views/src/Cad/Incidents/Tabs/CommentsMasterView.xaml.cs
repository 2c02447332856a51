/*
 * Code-behind whose constructor only loads its markup, which lays out the comments tab.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class CommentsMasterView : UserControl
{
    public CommentsMasterView()
    {
        InitializeComponent();
    }
}

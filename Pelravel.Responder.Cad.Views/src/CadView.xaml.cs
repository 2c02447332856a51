/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadView : UserControl
{
    public CadView()
    {
        InitializeComponent();
    }
}

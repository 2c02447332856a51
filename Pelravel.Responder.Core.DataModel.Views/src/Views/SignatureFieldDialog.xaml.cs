/*
 * Code-behind for SignatureFieldDialog, whose constructor just loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Views;

/// <summary>
/// Interaction logic for SignatureFieldDialog.xaml
/// </summary>
public partial class SignatureFieldDialog : UserControl
{
    public SignatureFieldDialog()
    {
        this.InitializeComponent();
    }
}

/*
 * Creates the control from its XAML through InitializeComponent and adds no code-behind logic of
 * its own.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class ChooseTextFieldView : UserControl
    {
        public ChooseTextFieldView()
        {
            InitializeComponent();
        }
    }
}

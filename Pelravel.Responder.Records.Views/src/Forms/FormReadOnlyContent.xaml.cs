/*
 * Code-behind for a WPF user control that loads its XAML layout and exposes one named element to
 * callers.
 */
using Pelravel.Responder.Records.ViewModels.Forms;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Forms
{
    public partial class FormReadOnlyContent : UserControl
    {
        public FormReadOnlyContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the XAML element named FormControl, which is assigned during
        /// InitializeComponent.
        /// </summary>
        public Infrastructure.Views.Controls.ReadOnlyFormControl Form => FormControl;        
    }
}

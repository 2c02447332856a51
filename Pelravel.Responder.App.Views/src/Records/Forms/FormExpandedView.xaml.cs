/*
 * Code-behind for the expanded form view; its constructor calls InitializeComponent to build the
 * control from its markup, and the class declares no fields, properties or handlers of its own.
 */
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.Views;
using Pelravel.Responder.Infrastructure.Views.Controls;


namespace Pelravel.Responder.App.Views.Records.Forms
{
    /// <summary>
    /// Interaction logic for FormExpandedView.xaml
    /// </summary>
    public partial class FormExpandedView : UserControl
    {
        public FormExpandedView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a read-only form's content: it exposes the inner form control as Form and
 * filters a collection view so hidden items drop out of view.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.Services;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    /// <summary>
    /// Interaction logic for FormReadOnlyContent.xaml
    /// </summary>
    public partial class FormReadOnlyContent : UserControl
    {
        public FormReadOnlyContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the markup-generated FormControl field, which is assigned during
        /// InitializeComponent in the constructor.
        /// </summary>
        public ReadOnlyFormControl Form => FormControl;

        void Sections_OnFilter(object sender, System.Windows.Data.FilterEventArgs e)
        {
            // Items implementing IFormContentViewModel pass only when IsVisible is true; any other
            // item, null included, always passes.
            e.Accepted = (e.Item is IFormContentViewModel field)
                ? field.IsVisible
                : true;
        }
    }
}

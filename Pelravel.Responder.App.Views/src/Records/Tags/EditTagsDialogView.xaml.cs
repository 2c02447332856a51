/*
 * Code-behind that only loads the markup, whose content is a single
 * FlattenedMultiSelectAutoCompleteBox named AutoCompleteBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Tags
{
    /// <summary>
    /// Interaction logic for EditTagsDialogView.xaml
    /// </summary>
    public partial class EditTagsDialogView : UserControl
    {
        public EditTagsDialogView()
        {
            InitializeComponent();
        }
    }
}

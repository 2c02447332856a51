/*
 * Code-behind for the tag editing dialog, whose markup lives in the matching XAML.
 */
using System.Windows.Controls;

namespace  Pelravel.Responder.Records.Views.Tags
{
    /// <summary>
    /// Interaction logic for EditTagsDialogView.xaml.
    /// </summary>
    public partial class EditTagsDialogView : UserControl
    {
        /// <summary>
        /// Creates a new instance of <see cref="EditTagsDialogView"/>.
        /// </summary>
        public EditTagsDialogView()
        {
            // Loads the XAML-defined content; must run first.
            InitializeComponent();
        }
    }
}

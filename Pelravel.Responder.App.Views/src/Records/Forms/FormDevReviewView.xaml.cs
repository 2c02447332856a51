/*
 * Code-behind for the form dev review view; the constructor loads its markup content and the class
 * defines no other behavior.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Forms
{
    /// <summary>
    /// Interaction logic for FormDevReviewView.xaml
    /// </summary>
    public partial class FormDevReviewView : UserControl
    {
        public FormDevReviewView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Loads its XAML in the constructor and holds no other code, so entity selection depends on the
 * markup's bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class SelectEntitiesFromFormView : UserControl
    {
        public SelectEntitiesFromFormView()
        {
            InitializeComponent();
        }
    }
}

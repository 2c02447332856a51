/*
 * Builds the control from its markup in the constructor and adds no code, so existing-form
 * selection depends entirely on the XAML and whatever selectors it declares.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Infrastructure.Views.Selectors;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class ExistingFormSelectorView : UserControl
    {
        public ExistingFormSelectorView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Calls InitializeComponent and does nothing else, so selecting a victim is driven by the markup
 * and the data it binds to, not by this class.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.ViewModels;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class ChooseVictimView : UserControl
    {
        public ChooseVictimView()
        {
            InitializeComponent();
        }
    }
}

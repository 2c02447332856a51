/*
 * Only loads its companion markup in the constructor, so any change to how this control behaves
 * belongs in the XAML or its bound data.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.LinkedRecords
{
    public partial class EditLinkedRecordView : UserControl
    {
        public EditLinkedRecordView()
        {
            InitializeComponent();
        }
    }
}

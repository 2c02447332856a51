/*
 * Builds the control from its paired XAML through InitializeComponent and adds no logic, so
 * layout, bindings and commands all come from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.LinkedRecords
{
    public partial class LinkToRecordView : UserControl
    {
        public LinkToRecordView()
        {
            InitializeComponent();
        }
    }
}

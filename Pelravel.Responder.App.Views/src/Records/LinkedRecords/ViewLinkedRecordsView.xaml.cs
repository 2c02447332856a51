/*
 * Loads the paired markup in the constructor and holds no other code, so the list of linked
 * records and its interaction are defined entirely by the XAML and what it binds to.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Core.Mapping.ViewModels;

namespace Pelravel.Responder.App.Views.Records.LinkedRecords
{
    public partial class ViewLinkedRecordsView : UserControl
    {
        public ViewLinkedRecordsView()
        {
            InitializeComponent();
        }
    }
}

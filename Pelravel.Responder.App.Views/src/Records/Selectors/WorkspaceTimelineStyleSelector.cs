/*
 * Styles timeline entries: incident folders get FolderStyle, and every other item, null included,
 * gets DefaultStyle, so only folders can look different.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Records.Workspace;

namespace Pelravel.Responder.App.Views.Records.Selectors
{
    public class WorkspaceTimelineStyleSelector : StyleSelector
    {
        public Style DefaultStyle { get; set; }

        public Style FolderStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            return item switch
            {
                IncidentFolderViewModel => this.FolderStyle,
                _ => this.DefaultStyle
            };
        }
    }
}

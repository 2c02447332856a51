/*
 * Picks a data template for timeline entries by their view model type. Calls for service, forms,
 * note workspace items and incident folders each map to a template property that is set from
 * outside.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.App.ViewModels.Records.Workspace;

namespace Pelravel.Responder.App.Views.Records.Selectors
{
    public class WorkspaceTimelineItemSelector : DataTemplateSelector
    {
        public DataTemplate FormTemplate { get; set; }

        public DataTemplate CallForServiceTemplate { get; set; }

        public DataTemplate NoteTemplate { get; set; }

        public DataTemplate IncidentFolderTemplate { get; set; }

        /// <summary>
        /// Any other item, null included, gets null; a template property left unset also yields
        /// null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item switch
            {
                CallForServiceViewModel => this.CallForServiceTemplate,
                FormViewModel => this.FormTemplate,
                NoteWorkspaceItem => this.NoteTemplate,
                IncidentFolderViewModel => this.IncidentFolderTemplate,
                _ => null
            };
        }
    }
}

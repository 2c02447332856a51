/*
 * Two WPF template selectors for the workspace timeline: one picks an item template by the view
 * model's runtime type, and the other picks the timeline layout. Templates are assigned through
 * properties, and any unmatched item, null included, gets null, which leaves WPF to its default
 * presentation.
 */
using Pelravel.Responder.Records.ViewModels.Forms;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Notes.Workspace;
using Pelravel.Responder.Records.ViewModels.Workspace;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Selectors
{
    /// <summary>
    /// Provides the template selector for the
    /// workspace timeline item controls.
    /// </summary>
    public class WorkspaceTimelineItemSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the form template.
        /// </summary>
        public DataTemplate FormTemplate { get; set; }

        /// <summary>
        /// Gets or sets the call for service item template.
        /// </summary>
        public DataTemplate CallForServiceTemplate { get; set; }

        /// <summary>
        /// Gets or sets the note template.
        /// </summary>
        public DataTemplate NoteTemplate { get; set; }

        /// <summary>
        /// Selects between form, call for service and note templates.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The first matching arm wins, so a view model that matched more than one type would
            // get the earlier template; a template property left unset also yields null.
            return item switch
            {
                CallForServiceViewModel _ => CallForServiceTemplate,
                FormViewModel _ => FormTemplate,
                NoteWorkspaceItem _ => NoteTemplate,
                _ => null,
            };
        }
    }

    /// <summary>
    /// Provides the template selector for the
    /// workspace timeline controls.
    /// </summary>
    public class WorkspaceTimelineTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the To Do items template (Pinned,Flagged).
        /// </summary>
        public DataTemplate ToDoTemplate { get; set; }

        /// <summary>
        /// Gets or sets the All Items (simple/property) list template.
        /// </summary>
        public DataTemplate AllItemsTemplate { get; set; }

        /// <summary>
        /// Selects between the timeline view templates.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Type tests run in order and the first match returns.
            if (item is ToDoTimelineViewModel)
            {
                return ToDoTemplate;
            }

            if (item is AllItemsTimelineViewModel)
            {
                return AllItemsTemplate;
            }

            // Any other view model, and null, gets no template from this selector.
            return null;
        }
    }
}

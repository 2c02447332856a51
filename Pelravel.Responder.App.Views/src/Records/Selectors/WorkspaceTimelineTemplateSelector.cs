/*
 * Chooses the timeline body template by timeline kind. The to-do timeline and the all-items
 * timeline each map to their own template, and any other item, null included, gets null.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Records.Workspace;

namespace Pelravel.Responder.App.Views.Records.Selectors
{
    public class WorkspaceTimelineTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ToDoTemplate { get; set; }

        public DataTemplate AllItemsTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item switch
            {
                ToDoTimelineViewModel => this.ToDoTemplate,
                AllItemsTimelineViewModel => this.AllItemsTemplate,
                _ => null
            };
        }
    }
}

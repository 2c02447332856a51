/*
 * Picks an incident's preview template: the closed one only for a closed incident details view
 * model, the open one for everything else.
 */
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors
{
    public class CadIncidentPreviewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ClosedIncidentTemplate { get; set; }

        public DataTemplate OpenIncidentTemplate { get; set; }

        public override DataTemplate? SelectTemplate( object? item, DependencyObject container)
        {
            // Null or any other item type falls through to the open template.
            if(item is CadIncidentDetailsViewModel incident && incident.IsClosed)
            {
                return ClosedIncidentTemplate;
            }
            return OpenIncidentTemplate;    
         }
    }
}

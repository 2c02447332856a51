/*
 * Chooses how one incident detail item is drawn by matching its view model type to one of four
 * templates that markup sets through these properties, so a list mixing people, vehicles, hazards
 * and assigned units shows each in its own look.
 */
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.Views.Cad.Incidents.Tabs;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors
{
    public class CadDetailTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HazardsTemplate { get; set; }

        public DataTemplate UnitsTemplate { get; set; }

        public DataTemplate PersonsTemplate { get; set; }

        public DataTemplate VehiclesTemplate { get; set; }

        public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
        {
            // Types are tested top to bottom; any other item, null included, gets null, so this
            // selector supplies no template for it.
            return item switch
            {
                CadInvolvementPersonViewModel => PersonsTemplate,
                CadInvolvementVehicleViewModel => VehiclesTemplate,
                CadHazardViewModel => HazardsTemplate,
                CadIncidentAssignedUnitViewModel => UnitsTemplate,
                _ => null,
            };

        }
    }
}

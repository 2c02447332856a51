/*
 * Picks a data template for a single CAD child item by its view-model type, returning whichever of
 * the four template properties set in markup matches that type.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Cad.ViewModels.Involvements;
using Pelravel.Responder.Cad.ViewModels.Units;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadChildDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate HazardsTemplate { get; set; }
    public DataTemplate UnitsTemplate { get; set; }
    public DataTemplate PersonsTemplate { get; set; }
    public DataTemplate VehiclesTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        // Items of any unlisted type, and null items, return null, so this selector chooses no
        // template for them.
        return item switch
        {
            CadInvolvementPersonViewModel => PersonsTemplate,
            CadInvolvementVehicleViewModel => VehiclesTemplate,
            CadHazardViewModel => HazardsTemplate,
            CadIncidentAssignedUnitViewModel => UnitsTemplate,

            _ => null
        };
    }
}

/*
 * Chooses a master-list data template by the collection view model passed in: each of seven
 * collection types maps to its own template property, filled in from markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Cad.ViewModels.Involvements;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.PreviousIncidents;
using Pelravel.Responder.Cad.ViewModels.Units;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadMasterTemplateSelector : DataTemplateSelector
{
    public DataTemplate HazardsTemplate { get; set; }
    public DataTemplate UnitsTemplate { get; set; }
    public DataTemplate PersonsTemplate { get; set; }
    public DataTemplate VehiclesTemplate { get; set; }
    public DataTemplate PreviousIncidentsTemplate { get; set; }
    public DataTemplate CommentsTemplate { get; set; }
    public DataTemplate DispositionsTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        // Matching is by runtime type in the listed order, so a type deriving from one listed
        // earlier takes that earlier template. An item of any other type, or null, gets null, so
        // this selector supplies no template for it.
        return item switch
        {
            CadInvolvementsPeopleViewModel => PersonsTemplate,
            CadInvolvementsVehiclesViewModel => VehiclesTemplate,
            CadHazardsViewModel => HazardsTemplate,
            CadIncidentAssignedUnitsViewModel => UnitsTemplate,
            CadPreviousIncidentsViewModel => PreviousIncidentsTemplate,
            CadIncidentCommentsViewModel => CommentsTemplate,
            CadIncidentDispositionsViewModel => DispositionsTemplate,
            
            _ => null
        };
    }
}

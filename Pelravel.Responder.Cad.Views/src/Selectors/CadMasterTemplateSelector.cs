/*
 * Picks the data template for each incident detail section by matching the item's runtime view
 * model type against nine template properties, which are assigned by whoever creates the selector.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Cad.ViewModels.Involvements;
using Pelravel.Responder.Cad.ViewModels.PreviousIncidents;
using Pelravel.Responder.Cad.ViewModels.Units;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadMasterTemplateSelector : DataTemplateSelector
{
    public DataTemplate? SummaryTemplate { get; set; }
    public DataTemplate? HazardsTemplate { get; set; }
    public DataTemplate? UnitsTemplate { get; set; }
    public DataTemplate? PersonsTemplate { get; set; }
    public DataTemplate? VehiclesTemplate { get; set; }
    public DataTemplate? PreviousIncidentsTemplate { get; set; }
    public DataTemplate? CommentsTemplate { get; set; }
    public DataTemplate? DispositionsTemplate { get; set; }
    public DataTemplate? AdditionalDetailsTemplate { get; set; }

    /// <summary>
    /// The switch tests the types in order and the first match wins. Any other item, including
    /// null, returns null. A matching section whose template property was never assigned also
    /// returns null.
    /// </summary>
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        return item switch
        {
            CadIncidentSummaryViewModel     => SummaryTemplate,
            CadInvolvementsPeopleViewModel  => PersonsTemplate,
            CadInvolvementsVehiclesViewModel=> VehiclesTemplate,
            CadHazardsViewModel             => HazardsTemplate,
            CadIncidentAssignedUnitsViewModel=> UnitsTemplate,
            CadPreviousIncidentsViewModel   => PreviousIncidentsTemplate,
            CadIncidentCommentsViewModel    => CommentsTemplate,
            CadIncidentDispositionsViewModel=> DispositionsTemplate,
            CadIncidentAdditionalDetailsViewModel => AdditionalDetailsTemplate,
            _ => null
        };
    }
}

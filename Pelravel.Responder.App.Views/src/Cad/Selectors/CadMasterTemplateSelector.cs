using Pelravel.Responder.App.ViewModels.Cad.Incidents.AdditionalDetails;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Queries;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

/// <summary>
/// Maps each incident section view model to the data template set for it in XAML, with one property
/// per section type. The item's type is matched with a switch, and an item that matches no arm gets
/// no template.
/// </summary>
public class CadMasterTemplateSelector : DataTemplateSelector
{
    public DataTemplate SummaryTemplate { get; set; } = null!;
    public DataTemplate HazardsTemplate { get; set; } = null!;
    public DataTemplate AssignedUnitsTemplate { get; set; } = null!;
    public DataTemplate PersonsTemplate { get; set; } = null!;
    public DataTemplate VehiclesTemplate { get; set; } = null!;

    public DataTemplate PreviousIncidentsTemplate { get; set; } = null!;
    public DataTemplate CommentsTemplate { get; set; } = null!;
    public DataTemplate DispositionsTemplate { get; set; } = null!;
    public DataTemplate ReportsTemplate { get; set; } = null!;
    public DataTemplate QueriesTemplate { get; set; } = null!;
    public DataTemplate AdditionalDetailsTemplate { get; set; } = null!;
    public DataTemplate UnitsTemplate { get; set; } = null!;
    
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Arms are tried from top to bottom. Any item deriving from BaseCadIncidentUnitsViewModel
        // gets UnitsTemplate unless it also matches an earlier arm. Returning null lets WPF pick a
        // template in its usual way.
        return item switch
        {
            CadIncidentSummaryViewModel => SummaryTemplate,
            CadInvolvementsPeopleViewModel => PersonsTemplate,
            CadInvolvementsVehiclesViewModel => VehiclesTemplate,
            CadHazardsViewModel           => HazardsTemplate,
            CadIncidentAssignedUnitsViewModel => AssignedUnitsTemplate,
            CadPreviousIncidentsViewModel     => PreviousIncidentsTemplate,
            CadIncidentCommentsViewModel      => CommentsTemplate,
            CadIncidentDispositionsViewModel  => DispositionsTemplate,
            CadIncidentReportsViewModel       => ReportsTemplate,
            CadIncidentQueriesViewModel       => QueriesTemplate,
            CadIncidentAdditionalDetailsViewModel => AdditionalDetailsTemplate,
            BaseCadIncidentUnitsViewModel     => UnitsTemplate,
            
           _ => null
        };
    }

}

/*
 * One-way converter that picks a responsive display type from the class of the bound view model.
 * The previous incidents, comments, dispositions, additional details and summary view models all
 * map to MasterOnly; any other value, null included, converts to null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.AdditionalDetails;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.Views.Cad.Converters;

public class CadPreviousIncidentMasterOnlyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CadPreviousIncidentsViewModel or CadIncidentCommentsViewModel or CadIncidentDispositionsViewModel or CadIncidentAdditionalDetailsViewModel or CadIncidentSummaryViewModel)
        {
            return DisplayType.MasterOnly;
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Converting back is not supported, so a two-way binding through this converter throws.
        throw new NotImplementedException();
   }
}

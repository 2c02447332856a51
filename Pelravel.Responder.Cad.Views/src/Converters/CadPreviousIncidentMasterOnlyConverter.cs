/*
 * Marks some incident sections as master-only. The previous incidents, comments, dispositions,
 * additional details and summary view models convert to DisplayType.MasterOnly. Every other value
 * converts to null, including the involvement, hazard and unit view models and null itself.
 */
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Cad.ViewModels.PreviousIncidents;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Cad.Views.Converters;

public class CadPreviousIncidentMasterOnlyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
        CultureInfo culture)
    {
        return value is CadPreviousIncidentsViewModel
            or CadIncidentCommentsViewModel
            or CadIncidentDispositionsViewModel
            or CadIncidentAdditionalDetailsViewModel 
            or CadIncidentSummaryViewModel ? DisplayType.MasterOnly : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter,
        CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

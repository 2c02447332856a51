/*
 * Gives record-section view models in a form the RecordSection style, and every other item, null
 * included, the Default style; both styles are set from markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadIncidentFormStyleSelector : StyleSelector
{
    public Style RecordSection { get; set; }
    public Style Default { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        return item switch
        {
            RecordSectionViewModel section => RecordSection,
            _ => Default,
        };
    }
}

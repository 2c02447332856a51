/*
 * Gives record sections in an incident form their own container style, and every other item the
 * Default style. Both styles are assigned from XAML.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

public class CadIncidentFormStyleSelector : StyleSelector
{
    public Style RecordSection { get; set; } = null!;
    public Style Default { get; set; } = null!;

    public override Style SelectStyle(object item, DependencyObject container)
    {
        return item switch
        {
            RecordSectionViewModel => RecordSection,
            _ => Default
        };
    }
}

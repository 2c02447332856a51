/*
 * Chooses a monitor tab's template. A MonitorTabViewModel gets MonitorTemplate, and every other
 * item, null included, falls back to Default instead of null.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Cad.Monitor;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

public class CadMonitorTabTemplateSelector : DataTemplateSelector
{
    public DataTemplate? Default { get; set; }

    public DataTemplate? MonitorTemplate { get; set; }
    
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        return item switch
        {
            MonitorTabViewModel => MonitorTemplate,
            _ => Default
        };
    }
}

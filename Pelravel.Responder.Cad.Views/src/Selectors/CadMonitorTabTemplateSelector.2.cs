/*
 * Gives monitor tab view models the MonitorTemplate and every other item, null included, the
 * Default template; both are set from markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels.Monitor;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadMonitorTabTemplateSelector : DataTemplateSelector
{
    public DataTemplate Default { get; set; }
    public DataTemplate MonitorTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        return item is MonitorTabViewModel ? MonitorTemplate : Default;
    }
}

/*
 * Picks the navigation template by item type, and RecordTemplate serves both record sections and
 * any unmatched or null item. Summary sections are recognized through ISummarySectionViewModel and
 * tested last, so one that also matches an earlier type gets that type's template.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class FormNavigationTemplateSelector : DataTemplateSelector
{
    public DataTemplate RecordTemplate { get; set; }

    public DataTemplate ListTemplate { get; set; }

    public DataTemplate ListItemTemplate { get; set; }

    public DataTemplate SummaryTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        return item switch
        {
            RecordSectionViewModel => RecordTemplate,
            ListSectionViewModel => ListTemplate,
            ListFieldItemViewModel => ListItemTemplate,
            ISummarySectionViewModel => SummaryTemplate,
            _ => RecordTemplate
        };
    }
}

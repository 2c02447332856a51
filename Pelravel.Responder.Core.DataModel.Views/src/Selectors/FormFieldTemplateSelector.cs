/*
 * Chooses the DataTemplate for a form item by its runtime type, and the first match wins. Several
 * container types share HierarchicalTemplate, and anything unmatched, including a null item, gets
 * DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class FormFieldTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }

    public DataTemplate HierarchicalTemplate { get; set; }

    public DataTemplate ListHierarchicalTemplate { get; set; }

    public DataTemplate EntitySearchTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Entity search is tested first, so it keeps EntitySearchTemplate even if it also matches
        // a later type.
        return item switch
        {
            EntitySearchViewModel => EntitySearchTemplate,
            ListFieldViewModel => ListHierarchicalTemplate,
            RecordFieldViewModel => HierarchicalTemplate,
            ListFieldItemViewModel => HierarchicalTemplate,
            RecordSectionViewModel => HierarchicalTemplate,
            _ => DefaultTemplate
        };
    }

}

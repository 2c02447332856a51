/*
 * Picks the read-only DataTemplate for each item by runtime type, in the same order as
 * ReadOnlyFieldStyleSelector. Signature fields get their own Signature template. Entity search
 * view models have no case here, so unless they match another type they get Default, as do
 * unmatched and null items.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class ReadOnlyFieldTemplateSelector : DataTemplateSelector
{
    public DataTemplate Default { get; set; }

    public DataTemplate ListSection { get; set; }

    public DataTemplate RecordSection { get; set; }

    public DataTemplate List { get; set; }

    public DataTemplate ListSectionItem { get; set; }

    public DataTemplate ListItem { get; set; }

    public DataTemplate Record { get; set; }

    public DataTemplate Signature { get; set; }

    public DataTemplate Summary { get; set; }
    public DataTemplate SummaryContent { get; set; }
    public DataTemplate ScrollSpacer { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // SignatureFieldViewModel is tested after the record and list field cases, so a signature
        // view model that also matches one of those gets that template instead of Signature.
        return item switch
        {
            ListSectionViewModel => ListSection,
            RecordSectionViewModel => RecordSection,
            ListFieldViewModel => List,
            RecordFieldViewModel => Record,
            ListSectionItemViewModel => ListSectionItem,
            ListFieldItemViewModel => ListItem,
            SignatureFieldViewModel => Signature,
            ISummarySectionViewModel => Summary,
            ISummaryContentViewModel => SummaryContent,
            InfiniteScrollSpacer => ScrollSpacer,
            _ => Default
        };
    }
}

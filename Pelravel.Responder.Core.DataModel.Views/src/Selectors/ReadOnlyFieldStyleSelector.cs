/*
 * Picks the style for each item of the read-only form by runtime type, covering view models as
 * well as the InfiniteScrollSpacer control, with Default for anything unmatched or null. Cases are
 * tested in order, and the first match wins.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class ReadOnlyFieldStyleSelector : StyleSelector
{
    public Style Default { get; set; }

    public Style ListSection { get; set; }

    public Style RecordSection { get; set; }

    public Style List { get; set; }

    public Style ListSectionItem { get; set; }

    public Style ListItem { get; set; }

    public Style Record { get; set; }

    public Style EntitySearch { get; set; }

    public Style Summary { get; set; }
    public Style SummaryContent { get; set; }
    public Style ScrollSpacer { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // ListSectionItemViewModel is tested before ListFieldItemViewModel, so if it derives from
        // it, section items get ListSectionItem rather than ListItem. The summary interfaces come
        // after every concrete view model case.
        return item switch
        {
            ListSectionViewModel => ListSection,
            RecordSectionViewModel => RecordSection,
            ListFieldViewModel => List,
            RecordFieldViewModel => Record,
            ListSectionItemViewModel => ListSectionItem,
            ListFieldItemViewModel => ListItem,
            EntitySearchViewModel => EntitySearch,
            ISummarySectionViewModel => Summary,
            ISummaryContentViewModel => SummaryContent,
            InfiniteScrollSpacer => ScrollSpacer,
            _ => Default
        };
    }
}

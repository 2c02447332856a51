/*
 * Chooses the container Style for each form item by its runtime type, and falls back to
 * DefaultStyle for anything unmatched, including null. Switch cases are tested in order and the
 * first match wins, so if one view model type derives from another, the earlier case takes it and
 * reordering can change the style chosen.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class FormFieldSelector : StyleSelector
{
    public Style ListFieldItemSingleFieldStyle { get; set; }

    public Style ListFieldItemStyle { get; set; }

    public Style ListSectionItemStyle { get; set; }

    public Style ListSectionStyle { get; set; }

    public Style ListFieldStyle { get; set; }

    public Style RecordSectionStyle { get; set; }

    public Style EntityItemSectionStyle { get; set; }


    public Style EntityListFieldItemStyle { get; set; }

    public Style RecordFieldStyle { get; set; }

    public Style DefaultStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        switch (item)
        {
            case ListFieldItemSingleFieldViewModel:
                return ListFieldItemSingleFieldStyle;
            case EntityListFieldItemViewModel:
                return EntityListFieldItemStyle;
            case ListFieldItemViewModel listFieldItem:
                // A plain list item is styled by where it sits: under a ListSectionViewModel it
                // gets ListSectionItemStyle, under a ListFieldViewModel it gets
                // ListFieldItemStyle, and any other parent, or a null one, gives DefaultStyle.
                return listFieldItem.Parent switch
                {
                    ListSectionViewModel => ListSectionItemStyle,
                    ListFieldViewModel => ListFieldItemStyle,
                    _ => DefaultStyle,
                };
            case ListSectionViewModel:
                return ListSectionStyle;
            case ListFieldViewModel:
                return ListFieldStyle;
            // Entity item sections are tested before RecordSectionViewModel, so if they are also
            // record sections, swapping these cases would give them RecordSectionStyle.
            case EntityItemRecordSectionViewModel:
                return EntityItemSectionStyle;
            case RecordSectionViewModel:
                return RecordSectionStyle;
            case RecordFieldViewModel:
                return RecordFieldStyle;
            default:
                return DefaultStyle;
        }
    }
}

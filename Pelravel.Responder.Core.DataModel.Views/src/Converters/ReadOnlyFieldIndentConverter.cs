/*
 * Works out how deep a field is indented in the read-only view and passes that depth to the
 * inherited IndentConverter along with its Indent value. Depth starts at 1 and grows as the code
 * walks up the field's parent chain. Plain lists, plain list items and grouped records each add a
 * level; list sections add none.
 */
using System;
using System.Globalization;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Views.Converters;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class ReadOnlyFieldIndentConverter : IndentConverter
{
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not a field view model keeps the base depth of 1.
        var multiplier = 1;

        if (value is IBaseFieldViewModel field)
            IncrementMultiplier(field, ref multiplier);

        return base.Convert(Indent, multiplier);
    }

    /// <summary>
    /// The field itself never adds depth; only its ancestors do. A list section or section item
    /// matches no case, so it stays at depth 1.
    /// </summary>
    private void IncrementMultiplier(IBaseFieldViewModel field, ref int multiplier)
    {
        switch (field)
        {
            case ListFieldViewModel list when list is not ListSectionViewModel:
                IncrementMultiplierByParent(list.Parent, ref multiplier);
                break;
            case RecordFieldViewModel record:
                IncrementMultiplierByParent(record.Parent, ref multiplier);
                break;
            case ListFieldItemViewModel item when item is not ListSectionItemViewModel:
                IncrementMultiplierByParent(item.Parent, ref multiplier);
                break;
            case IPrimitiveBaseFieldViewModel primitive:
                IncrementMultiplierByParent(primitive.Parent, ref multiplier);
                break;
        }
    }

    /// <summary>
    /// Recurses upward until it reaches a parent that matches no case, such as a section, a section
    /// item or null. Example: a primitive in a list item, in a list, in a section gives 1 + 1
    /// (item) + 1 (list) = 3.
    /// </summary>
    private void IncrementMultiplierByParent(ICompositeNodeViewModel parent, ref int multiplier)
    {
        switch (parent)
        {
            case ListFieldViewModel list when list is not ListSectionViewModel:
                multiplier += 1;
                IncrementMultiplierByParent(list.Parent, ref multiplier);
                break;
            case RecordFieldViewModel record:
                // An ungrouped record adds no level but still passes the walk on to its parent.
                if (record.IsGrouped) multiplier += 1;
                IncrementMultiplierByParent(record.Parent, ref multiplier);
                break;
            case ListFieldItemViewModel item when item is not ListSectionItemViewModel:
                multiplier += 1;
                IncrementMultiplierByParent(item.Parent, ref multiplier);
                break;
        }
    }
}

/*
 * WPF style selector that gives items implementing IBaseFieldViewModel the FieldStyle and every
 * other item the ElementStyle.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Search.Views.Selectors;

public class FieldStyleSelector : StyleSelector
{
    public Style? FieldStyle { get; set; }

    public Style? ElementStyle { get; set; }

    public override Style? SelectStyle(object item, DependencyObject container)
    {
        if (item is IBaseFieldViewModel)
        {
            return FieldStyle;
        }

        // Null items also land here; either property may be null, which selects no style.
        return ElementStyle;
    }
}

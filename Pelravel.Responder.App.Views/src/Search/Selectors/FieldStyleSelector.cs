/*
 * Picks a container style per item: field view models receive FieldStyle, and every other item
 * receives ElementStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.App.Views.Search.Selectors;

public class FieldStyleSelector : StyleSelector
{
    public Style? FieldStyle { get; set; }
    public Style? ElementStyle { get; set; }

    public override Style? SelectStyle(object? item, DependencyObject container)
    {
        // A null item gets ElementStyle, and a style property left unset makes this return null.
        return item is IBaseFieldViewModel
            ? FieldStyle
            : ElementStyle;
    }
}

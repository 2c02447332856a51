/*
 * Picks a navigation style by item type: list sections and list field items each get their own
 * style, and any other item, including null, gets Default. Because cases are tested in order, an
 * item matching both types gets ListSectionStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Selectors;

public class FormNavigationStyleSelector : StyleSelector
{
    public Style Default { get; set; }

    public Style ListSectionStyle { get; set; }

    public Style ListItemStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        return item switch
        {
            ListSectionViewModel => ListSectionStyle,
            ListFieldItemViewModel => ListItemStyle,
            _ => Default
        };
    }
}

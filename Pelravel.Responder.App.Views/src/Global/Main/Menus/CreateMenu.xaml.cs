/*
 * Holds the create-dialog view and two selectors that choose a container style and a data template
 * for each create-menu entry. Both selectors apply the same rule, so an entry's style and template
 * always match.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.Views.Global.Main.Menus;

public partial class CreateDialogView : UserControl
{
    public CreateDialogView()
    {
        InitializeComponent();
    }
}

public class CreateMenuItemContainerStyleSelector : StyleSelector
{
    public Style? Default { get; set; }
    public Style? SecondaryButton { get; set; }

    public override Style? SelectStyle(object item, DependencyObject container)
    {
        // Only CreateDialogMenuItem<CreateDialogViewModel> entries with a non-null CreateMenuItem
        // are inspected; unknown styles and all other items fall back to Default, which may itself
        // be null.
        if (item is CreateDialogMenuItem<CreateDialogViewModel> { CreateMenuItem: { } createMenuItem })
        {
            return createMenuItem.Style switch
            {
                CreateMenuItemStyle.Default => Default,
                CreateMenuItemStyle.SecondaryButton => SecondaryButton,
                _ => Default
            };
        }

        return Default;
    }
}

public class CreateMenuItemDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate? Default { get; set; }
    public DataTemplate? SecondaryButton { get; set; }

    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        // Same mapping as CreateMenuItemContainerStyleSelector; when a style is added, both
        // switches must change together.
        if (item is CreateDialogMenuItem<CreateDialogViewModel> { CreateMenuItem: { } createMenuItem })
        {
            return createMenuItem.Style switch
            {
                CreateMenuItemStyle.Default => Default,
                CreateMenuItemStyle.SecondaryButton => SecondaryButton,
                _ => Default
            };
        }

        return Default;
    }
}

/*
 * Chooses the data template for a create-dialog menu entry from its CreateMenuItem's Style,
 * following the same rules as CreateMenuItemContainerStyleSelector.
 */
using Pelravel.Responder.App.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Main.Menus
{
    public class CreateMenuItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Default { get; set; }
        public DataTemplate SecondaryButton { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, any other item type, or a null CreateMenuItem skips the switch and
            // returns Default.
            if (item is CreateDialogMenuItem<CreateDialogViewModel> dialogItem)
            {
                var createItem = dialogItem.CreateMenuItem;
                if (createItem != null)
                {
                    // SecondaryButton gets its own template, while Default and any unlisted Style
                    // value use Default, which is null if it was never set.
                    return createItem.Style switch
                    {
                        CreateMenuItemStyle.Default => Default,
                        CreateMenuItemStyle.SecondaryButton => SecondaryButton,
                        _ => Default,
                    };
                }
            }

            return Default;
        }
    }
}

/*
 * Combo box that ignores selection changes adding no item, keeping the shown selection when it
 * leaves the list.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NonClearingComboBox : ComboBox
{
    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        // A removal-only change, such as the selected item leaving the list, never reaches the
        // base handler.
        if (e.AddedItems.Count != 0)
        {
            base.OnSelectionChanged(e);
        }
    }
}

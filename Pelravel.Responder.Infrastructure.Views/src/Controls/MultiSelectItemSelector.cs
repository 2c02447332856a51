using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// The MultiSelectItemSelector class provides functionality for handling key press events and item selection in a multi-select system.
/// </summary>
public class MultiSelectItemSelector
{
    private readonly ItemsControl _selectedItemsContainer;
    private readonly AutoCompleteTextEntry _textEntry;

    /// <summary>
    /// Represents the MultiSelectItemSelector class.
    /// </summary>
    public MultiSelectItemSelector(ItemsControl selectedItemsContainer, AutoCompleteTextEntry textEntry)
    {
        _selectedItemsContainer = selectedItemsContainer;
        _textEntry = textEntry;
    }

    /// <summary>
    /// Handles the key press event.
    /// </summary>
    /// <param name="e">The key event arguments.</param>
    /// <param name="selectedItems">The collection of selected items.</param>
    /// <param name="isReadOnly">Indicates whether the selected items collection is read-only.</param>   
    public void KeyPressed(KeyEventArgs e, IList selectedItems, bool isReadOnly)
    {
        var isTextEmpty = _textEntry.CaretIndex == 0;
        var isItemsGreaterThanZero = selectedItems != null && selectedItems.Count > 0;

        if (e.Handled || isReadOnly)
        {
            return;
        }

        var isItemSelector = GetSelectedItem(selectedItems, out var index) is not null;

        if (_textEntry.HasFocus && isItemsGreaterThanZero && isTextEmpty)
        {
            if (e.Key == Key.Back)
            {
                // If the key is Backspace and the caret is at (0,0) remove the last item.
                RemoveItemAtIndex(selectedItems, selectedItems.Count - 1);
                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                // if the key is left and the caret is at (0,0) focus the last item.
                (_selectedItemsContainer.ItemContainerGenerator.ContainerFromIndex(selectedItems.Count - 1) as FrameworkElement)?.Focus();
                e.Handled = true;
            }
        }
        else if (isItemSelector)
        {
            // if a selected item has the focus
            if (e.Key == Key.Back) // Remove the item and focus the text entry
            {
                if (RemoveItemAtIndex(selectedItems, index))
                {
                    if (index == 0)
                    {
                        if (selectedItems.Count == 0)
                        {
                            _textEntry.Focus();
                        }
                        else
                        {
                            FocusSelectedItemIndex(0);
                        }
                    }
                    else
                    {
                        FocusSelectedItemIndex(index - 1);
                    }
                }

                e.Handled = true;
            }
            else if (e.Key == Key.Space) // Remove the item and focus the next item (if available or the text entry otherwise)
            {
                var lastItem = index == selectedItems.Count - 1;
                if (RemoveItemAtIndex(selectedItems, index))
                {
                    if (lastItem)
                    {
                        _textEntry.Focus();
                    }
                    else
                    {
                        FocusSelectedItemIndex(index);
                    }
                }

                e.Handled = true;
            }
            else if (e.Key is Key.Left or Key.Right)
            {
                if (isItemsGreaterThanZero && Keyboard.FocusedElement is FrameworkElement)
                {
                    if (index == selectedItems.Count - 1 && e.Key == Key.Right)
                    {
                        _textEntry.Focus();
                    }
                    else if (index != 0 || e.Key == Key.Right)
                    {
                        var nextIndex = e.Key == Key.Right ? index + 1 : index - 1;
                        FocusSelectedItemIndex(nextIndex);
                    }

                    e.Handled = true;
                }
            }
        }
    }

    /// <summary>
    /// Removes an item at the specified index from the selected items collection if it can be deleted.
    /// </summary>
    /// <param name="selectedItems">The collection of selected items.</param>
    /// <param name="index">The index of the item to be removed.</param>
    /// <returns>True if the item was successfully removed, otherwise false.</returns>
    public bool RemoveItemAtIndex(IList selectedItems, int index)
    {
        if (selectedItems is not null && index >= 0 && index < selectedItems.Count
                                      && _selectedItemsContainer.ItemContainerGenerator.ContainerFromIndex(index) is MultiSelectBoxSelectedItem multiSelectBoxSelectedItem && multiSelectBoxSelectedItem.CanDelete)
        {
            selectedItems.RemoveAt(index);
            return true;
        }

        return false;
    }

    private FrameworkElement GetSelectedItem(IList selectedItems, out int selectedIndex)
    {
        for (var i = 0; i < selectedItems?.Count; i++)
        {
            if (_selectedItemsContainer.ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement
                {
                    IsFocused: true
                } element)
            {
                selectedIndex = i;
                return element;
            }
        }

        selectedIndex = -1;
        return null;
    }

    private void FocusSelectedItemIndex(int index)
    {
        (_selectedItemsContainer.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement)?.Focus();
    }
}

/*
 * Multi-select autocomplete box with its own default style and keyboard handling. It re-filters
 * its suggestions whenever the source list, the selected-items collection or that collection's
 * contents change. Tab closes the drop-down and still moves focus, while Enter, Up and Down are
 * marked handled after they select or move the highlight.
 */
using System.Collections;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FlattenedMultiSelectAutoCompleteBox : MultiSelectAutoCompleteBox
{
    static FlattenedMultiSelectAutoCompleteBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FlattenedMultiSelectAutoCompleteBox),
            new FrameworkPropertyMetadata(typeof(FlattenedMultiSelectAutoCompleteBox))
        );
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Tab:
                {
                    CloseDropDown(false);
                    // Handled stays false so the Tab still reaches normal focus navigation.
                    e.Handled = false;
                    break;
                }

            case Key.Enter:
                {
                    AutoSelectSelected();
                    e.Handled = true;
                    break;
                }

            case Key.Up:
                {
                    HighlightPreviousItem();
                    e.Handled = true;
                    break;
                }

            case Key.Down:
                {
                    HighlightNextItem();
                    e.Handled = true;
                    break;
                }
        }

        // The base handler runs for every key, including those already marked handled above.
        base.OnPreviewKeyDown(e);
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        RefreshFilter();
    }

    protected override void OnSelectedItemsChanged(
        System.Collections.Specialized.INotifyCollectionChanged? oldValue,
        System.Collections.Specialized.INotifyCollectionChanged? newValue)
    {
        base.OnSelectedItemsChanged(oldValue, newValue);
        RefreshFilter();
    }

    protected override void OnSelectedCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        base.OnSelectedCollectionChanged(sender, e);
        RefreshFilter();
        FocusText();
    }

    /// <summary>
    /// Every refresh path above calls SetUpFilter before the base refresh.
    /// </summary>
    protected override void RefreshFilter()
    {
        SetUpFilter();
        base.RefreshFilter();
    }
}

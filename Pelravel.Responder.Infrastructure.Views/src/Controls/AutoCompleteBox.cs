/*
 * Keeps one selected value in step with the typed text of a BaseAutoCompleteBox. After load, every
 * edit first replaces SelectedItem with a text-only AutoCompleteValue. AutoSelectItem then looks
 * for the first item in _view whose display text starts with the input, and may complete the text
 * and select that item. Setting SelectedItem from outside writes its Text back into the box. These
 * updates trigger one another, and all of them go through RunIfNotUpdating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteBox : BaseAutoCompleteBox
{
    /// <summary>
    /// True only while AutoSelectItem runs; any RefreshFilter call made in that window is skipped,
    /// so the filter is not recomputed from the completed text.
    /// </summary>
    private bool _isAutoSelecting;

    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(AutoCompleteValue), typeof(AutoCompleteBox),
        new PropertyMetadata(default(AutoCompleteValue), OnSelectedItemChanged));

    public static readonly DependencyProperty SelectedItemDisplayMemberPathProperty = DependencyProperty.Register(nameof(SelectedItemDisplayMemberPath), typeof(string), typeof(AutoCompleteBox),
        new PropertyMetadata(null));

    public AutoCompleteValue SelectedItem
    {
        get => (AutoCompleteValue)GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public string SelectedItemDisplayMemberPath
    {
        get => (string)GetValue(SelectedItemDisplayMemberPathProperty);
        set => SetValue(SelectedItemDisplayMemberPathProperty, value);
    }

    static AutoCompleteBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(typeof(AutoCompleteBox)));
    }

    public AutoCompleteBox()
    {
        Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Moves the text entry into the template's PART_TextBoxContainer Border with zero margin
        // and stretch alignment so that it fills the border; without such a Border the text entry
        // is left as it is.
        if (Template.FindName("PART_TextBoxContainer", this) is Border border)
        {
            TextEntry.Margin = new Thickness(0);
            TextEntry.VerticalAlignment = VerticalAlignment.Stretch;
            TextEntry.HorizontalAlignment = HorizontalAlignment.Stretch;
            border.Child = TextEntry;
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Copies SelectedItem.Text only when the box is still blank, so text set before loading is
        // kept.
        if (string.IsNullOrWhiteSpace(Text))
        {
            RunIfNotUpdating(() => { Text = SelectedItem.Text; });
        }
    }

    protected override void RefreshFilter()
    {
        if (!_isAutoSelecting)
        {
            base.RefreshFilter();
        }
    }

    protected override void AddItemToSelected(object item)
    {
        RunIfNotUpdating(() =>
        {
            string text = GetTextFromItem(item);
            Text = text;
            SelectedItem = new AutoCompleteValue(item, text);
        });
    }

    private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AutoCompleteBox autoComplete)
        {
            autoComplete.OnSelectedItemChanged();
        }
    }

    private void OnSelectedItemChanged()
    {
        RunIfNotUpdating(() =>
        {
            Text = SelectedItem.Text;
            UpdateShowWatermark();
        });
    }

    protected override void TextEntryOnTextChanged(object sender, TextChangedEventArgs e)
    {
        RunIfNotUpdating(() =>
        {
            base.TextEntryOnTextChanged(sender, e);

            if (IsLoaded)
            {
                // Before load only the base handling runs.
                SelectedItem = new AutoCompleteValue(Text);
                AutoSelectItem(Text, e);
            }
        });
    }

    private void AutoSelectItem(string text, TextChangedEventArgs e)
    {
        if (AutoSelectEnabled && _view != null && !string.IsNullOrEmpty(text))
        {
            _isAutoSelecting = true;

            object item = _view.OfType<object>().FirstOrDefault(x => ItemStartsWith(x, text));
            if (item != null)
            {
                string itemText = GetTextFromItem(item);

                // Completion happens only when characters were added: with items Alpha and Alder
                // and 'al' typed, Alpha is first in view order, the text becomes 'Alpha', and
                // 'pha' from index 2 is selected so the next keystroke overwrites it.
                if (e.Changes.Any(x => x.AddedLength > 0))
                {
                    _view.MoveCurrentTo(item);

                    TextEntry.Text = itemText;
                    TextEntry.Select(text.Length, TextEntry.Text.Length - text.Length);
                    SelectedItem = new AutoCompleteValue(item, itemText);
                }
                else if (text == itemText)
                {
                    // On deletions nothing is completed; the item is selected only when the text
                    // already equals its display text exactly, case included.
                    SelectedItem = new AutoCompleteValue(item, itemText);
                }
            }

            _isAutoSelecting = false;
        }
    }

    private string GetTextFromItem(object item)
    {
        string text = string.Empty;
        // SelectedItemDisplayMemberPath wins over DisplayMemberPath; with neither, ToString is
        // used, and a null item gives an empty string.
        string textPath = SelectedItemDisplayMemberPath ?? DisplayMemberPath;

        if (item != null)
        {
            text = !string.IsNullOrWhiteSpace(textPath) ? item.GetPropertyValue<string>(textPath) : item.ToString();
        }

        return text;
    }

    private bool ItemStartsWith(object item, string text)
    {
        string itemText = GetTextFromItem(item);
        return !string.IsNullOrEmpty(itemText) && itemText.StartsWith(text, StringComparison.InvariantCultureIgnoreCase);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new AutoCompleteBoxAutomationPeer(this);
    }
}

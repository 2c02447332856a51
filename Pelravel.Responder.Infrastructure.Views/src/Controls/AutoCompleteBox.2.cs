/*
 * Single-selection auto-complete box: typing filters the suggestions, completes the text with the
 * first matching item and keeps SelectedItem in step with the text. Text changes made after
 * loading reset SelectedItem to a text-only value and then look for an item whose display text
 * starts with what was typed. Picking an item or setting SelectedItem writes the display text
 * back. Every one of these writes runs inside RunIfNotUpdating. Display text comes from
 * SelectedItemDisplayMemberPath, else DisplayMemberPath, else ToString().
 */
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AutoCompleteBox : BaseAutoCompleteBox
    {
        /// <summary>
        /// True only while AutoSelectItem is rewriting the text, so any RefreshFilter call made
        /// during that time is skipped.
        /// </summary>
        private bool _isAutoSelecting = false;

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                "SelectedItem",
                typeof (AutoCompleteValue),
                typeof (AutoCompleteBox),
                new PropertyMetadata(default(AutoCompleteValue), OnSelectedItemChanged));

        public static readonly DependencyProperty SelectedItemDisplayMemberPathProperty =
            DependencyProperty.Register(
                "SelectedItemDisplayMemberPath",
                typeof (string),
                typeof (AutoCompleteBox));

        public AutoCompleteValue SelectedItem
        {
            get { return (AutoCompleteValue)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string SelectedItemDisplayMemberPath
        {
            get { return (string) GetValue(SelectedItemDisplayMemberPathProperty); }
            set { SetValue(SelectedItemDisplayMemberPathProperty, value); }
        }

        static AutoCompleteBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (AutoCompleteBox),
                new FrameworkPropertyMetadata(typeof (AutoCompleteBox)));
        }

        public AutoCompleteBox()
        {
            Loaded += OnLoaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var textEntryContainer = Template.FindName("PART_TextBoxContainer", this) as Border;
            if (textEntryContainer != null)
            {
                TextEntry.Margin = new Thickness(0);
                TextEntry.VerticalAlignment = VerticalAlignment.Stretch;
                TextEntry.HorizontalAlignment = HorizontalAlignment.Stretch;
                textEntryContainer.Child = TextEntry;
            }
        }
        
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                // When no text was set before loading, the text shown comes from the SelectedItem
                // that is already bound.
                RunIfNotUpdating(() => Text = SelectedItem.Text);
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
                                var itemText = GetTextFromItem(item);
                                Text = itemText;
                                // The chosen item is stored together with its display text, so the
                                // text box and SelectedItem agree.
                                SelectedItem = new AutoCompleteValue(item, itemText);
                            });

        }

        private static void OnSelectedItemChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var autoCompleteBox = d as AutoCompleteBox;
            if (autoCompleteBox != null)
            {
                autoCompleteBox.OnSelectedItemChanged();
            }
        }

        private void OnSelectedItemChanged()
        {
            RunIfNotUpdating(() => Text = SelectedItem.Text);
        }
        protected override void TextEntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            RunIfNotUpdating(() =>
                            {
                                base.TextEntryOnTextChanged(sender, e);
                                if (IsLoaded)
                                {
                                    // Whatever was typed first becomes a free-text value with no
                                    // item, and AutoSelectItem then replaces it if an item
                                    // matches.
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
                // The first item in view order whose display text starts with the typed text,
                // ignoring case, wins; items with empty display text never match.
                var item = _view.OfType<object>().FirstOrDefault(x => ItemStartsWith(x, text));
                if (item != null)
                {
                    var itemText = GetTextFromItem(item);
                    // Only typing that adds characters completes the text. After a deletion the
                    // item is selected only when the text already equals its display text exactly,
                    // so backspacing does not bring the removed characters back.
                    if (e.Changes.Any(x => x.AddedLength > 0))
                    {
                        _view.MoveCurrentTo(item);
                        TextEntry.Text = itemText;
                        // The completed tail is selected so that further typing overwrites it.
                        // Typing "Am" with a match "Ambulance" shows "Ambulance" with the 7
                        // characters after position 2 selected.
                        TextEntry.Select(text.Length, TextEntry.Text.Length - text.Length);
                        SelectedItem = new AutoCompleteValue(item, itemText);
                    }
                    else if (text == itemText)
                    {
                        SelectedItem = new AutoCompleteValue(item, itemText);
                    }
                }
                _isAutoSelecting = false;
            }
        }
        
        private string GetTextFromItem(object item)
        {
            var result = string.Empty;
            // SelectedItemDisplayMemberPath takes precedence; a null or blank path falls back to
            // ToString(), and a null item gives an empty string.
            var memberPath = SelectedItemDisplayMemberPath ?? DisplayMemberPath;
            if (item != null)
            {
                result = !string.IsNullOrWhiteSpace(memberPath) ? item.GetPropertyValue<string>(memberPath) : item.ToString();
            }
            return result;
        }

        private bool ItemStartsWith(object item, string text)
        {
            var itemText = GetTextFromItem(item);
            return !string.IsNullOrEmpty(itemText) && itemText.StartsWith(text, System.StringComparison.InvariantCultureIgnoreCase);
        }
        
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new AutoCompleteBoxAutomationPeer(this);
        }

    }
}

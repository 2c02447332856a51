/*
 * Shows the entries of SelectedItems as removable item elements in a template ItemsControl,
 * followed by a text entry where new entries are typed. Enter or loss of focus commits the typed
 * text into SelectedItems, and Backspace on empty text removes the last entry through the item
 * selector. Changes to the collection, from the user or from outside, are mirrored into the
 * container by index through CollectionChanged, and the text entry is kept as the container's last
 * item. The watermark state is recomputed whenever the text or the collection changes.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Selectors;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class MultiSelectTextBox : Control, IMultiSelectBoxParent
    {
        /// <summary>
        /// Created once in the constructor and reused for the control's lifetime; each rebuild of
        /// the container re-adds this same instance as the last item.
        /// </summary>
        private readonly AutoCompleteTextEntry _textEntry;

        private ItemsControl _selectedItemsContainer;
        private MultiSelectItemSelector _itemSelector;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// The metadata default is a single collection instance for every control of this type, so
        /// the constructor replaces it with a collection of its own.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(
                nameof(SelectedItems),
                typeof(IList),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(new ObservableCollection<string>(), OnSelectedItemsChanged));

        public static readonly DependencyProperty SelectedItemContainerStyleProperty =
            DependencyProperty.Register(
                nameof(SelectedItemContainerStyle),
                typeof(Style),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.Register(
                nameof(ShowWatermark),
                typeof(bool),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextFocusedProperty =
            DependencyProperty.Register(
                nameof(IsTextFocused),
                typeof(bool),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemTemplate),
                typeof(DataTemplate),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(null));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                nameof(IsReadOnly),
                typeof(bool),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty CharacterCasingProperty =
            DependencyProperty.Register(
                nameof(CharacterCasing),
                typeof(CharacterCasing),
                typeof(MultiSelectTextBox),
                new PropertyMetadata(CharacterCasing.Normal));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public Style SelectedItemContainerStyle
        {
            get => (Style)GetValue(SelectedItemContainerStyleProperty);
            set => SetValue(SelectedItemContainerStyleProperty, value);
        }

        public bool ShowWatermark
        {
            get => (bool)GetValue(ShowWatermarkProperty);
            set => SetValue(ShowWatermarkProperty, value);
        }

        public bool IsTextFocused
        {
            get => (bool)GetValue(IsTextFocusedProperty);
            set => SetValue(IsTextFocusedProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public CharacterCasing CharacterCasing
        {
            get => (CharacterCasing)GetValue(CharacterCasingProperty);
            set => SetValue(CharacterCasingProperty, value);
        }

        /// <summary>
        /// Keyboard focus sits in the inner text entry rather than in the control itself, so the
        /// entry's focus state is reported as the control's.
        /// </summary>
        protected override bool HasEffectiveKeyboardFocus => _textEntry != null && _textEntry.HasFocus;

        static MultiSelectTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MultiSelectTextBox),
                new FrameworkPropertyMetadata(typeof(MultiSelectTextBox)));
        }

        public MultiSelectTextBox()
        {
            _textEntry = new AutoCompleteTextEntry();
            _textEntry.SetBinding(TextBoxBase.IsReadOnlyProperty, CreateReadOnlyBinding());
            // TwoWay with PropertyChanged updates Text on every keystroke, not only when the entry
            // loses focus.
            _textEntry.SetBinding(TextBox.TextProperty, new Binding(
                nameof(Text))
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            _textEntry.SetBinding(TextBox.CharacterCasingProperty, CreateCharacterCasingBinding());
            _textEntry.GotFocus += TextEntryOnGotFocus;
            _textEntry.LostFocus += TextEntryOnLostFocus;
            _textEntry.TextChanged += TextEntryOnTextChanged;
            // SetCurrentValue gives this instance its own collection without overriding a value
            // set later by a binding or local assignment. The change handler subscribes to it, but
            // the container is filled only after the template is applied.
            SetCurrentValue(SelectedItemsProperty, new ObservableCollection<string>());
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _selectedItemsContainer = Template.FindName("PART_SelectedItemsContainer", this) as ItemsControl;
            // The selector is given the container found just above, which is null if the template
            // has no part by that name.
            _itemSelector = new MultiSelectItemSelector(_selectedItemsContainer, _textEntry);
            // Passing the same collection as old and new removes the handler before adding it
            // again, so it stays subscribed once, and the empty container is then filled from the
            // current items.
            OnSelectedItemsChanged(SelectedItems as INotifyCollectionChanged, SelectedItems as INotifyCollectionChanged);
            // No transitions are used here, so the first visual state appears without animation.
            UpdateCommonVisualState(false);
        }

        private void FocusText()
        {
            _textEntry?.Focus();
        }

        /// <summary>
        /// The entry is focused again only if it already held focus, so clearing text after an
        /// outside change does not take focus away from another element.
        /// </summary>
        private void ResetText()
        {
            if (_textEntry != null)
            {
                _textEntry.Text = string.Empty;
                if (_textEntry.IsKeyboardFocusWithin)
                {
                    FocusText();
                }
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            FocusText();
        }

        /// <summary>
        /// Enter and Backspace are marked handled only when they changed the selection; otherwise
        /// they reach the entry as usual. The item selector still sees every key, handled or not.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!e.Handled && !IsReadOnly)
            {
                switch (e.Key)
                {
                    // BACKSPACE
                    case Key.Back:
                        e.Handled = RemoveLastFromSelected();
                        break;

                    // ENTER
                    case Key.Enter:
                        e.Handled = AddTextToSelected();
                        break;
                }
            }

            base.OnPreviewKeyDown(e);
            _itemSelector.KeyPressed(e, SelectedItems, IsReadOnly);
        }

        /// <summary>
        /// Leaving the entry commits any typed text, so a half-typed value is kept rather than
        /// lost.
        /// </summary>
        private void TextEntryOnLostFocus(object sender, RoutedEventArgs e)
        {
            IsTextFocused = false;
            AddTextToSelected();
        }

        private void TextEntryOnGotFocus(object sender, RoutedEventArgs e)
        {
            IsTextFocused = true;
            BringIntoView();
        }

        private void TextEntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateShowWatermark();
        }

        /// <summary>
        /// Example: text "" with two selected items gives false; text "" with a null or empty
        /// collection gives true.
        /// </summary>
        private void UpdateShowWatermark()
        {
            ShowWatermark = string.IsNullOrEmpty(_textEntry?.Text) &&
                            (SelectedItems == null || SelectedItems.Count == 0);
        }

        /// <summary>
        /// The container holds one element per selected item in the same order, with the text entry
        /// after them, so an element's index in the container is also its index in SelectedItems.
        /// An element not found gives -1 and nothing is removed.
        /// </summary>
        void IMultiSelectBoxParent.OnSelectedItemRemoved(MultiSelectBoxSelectedItem item)
        {
            int selectedIndex = _selectedItemsContainer?.Items.IndexOf(item) ?? -1;

            if (selectedIndex >= 0)
            {
                SelectedItems?.RemoveAt(selectedIndex);
            }
        }

        /// <summary>
        /// Returns true only when text was added, which tells OnPreviewKeyDown whether Enter was
        /// consumed. The text is cleared here and again by the collection handler.
        /// </summary>
        private bool AddTextToSelected()
        {
            if (!string.IsNullOrEmpty(_textEntry?.Text) && SelectedItems != null)
            {
                SelectedItems.Add(_textEntry.Text);
                ResetText();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only when the entry is empty, so Backspace edits typed text until nothing is
        /// left and only then removes the last entry. The item selector's result decides whether
        /// the key counts as handled.
        /// </summary>
        private bool RemoveLastFromSelected()
        {
            if (string.IsNullOrEmpty(_textEntry?.Text) && SelectedItems != null && SelectedItems.Count > 0 &&
                _itemSelector.RemoveItemAtIndex(SelectedItems, SelectedItems.Count - 1))
            {
                ResetText();
                return true;
            }

            return false;
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultiSelectTextBox obj)
            {
                obj.OnSelectedItemsChanged(e.OldValue as INotifyCollectionChanged, e.NewValue as INotifyCollectionChanged);
            }
        }

        private void OnSelectedItemsChanged(INotifyCollectionChanged oldValue, INotifyCollectionChanged newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= OnSelectedCollectionChanged;
            }
            if (newValue != null)
            {
                newValue.CollectionChanged += OnSelectedCollectionChanged;
            }

            InitialiseSelectedItemsContainer();
        }
        
        private void OnSelectedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Focus is read before the container changes, because adding or removing container
            // elements can move keyboard focus out of the control; it is restored at the end.
            var hadFocus = IsKeyboardFocusWithin;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first added item is read from NewStartingIndex. Example: items [a, b]
                // shown as [A, B, entry]; adding c at index 2 inserts C at container index 2,
                // giving [A, B, C, entry], so the entry stays last.
                object item = SelectedItems[e.NewStartingIndex];

                _selectedItemsContainer?.Items.Insert(e.NewStartingIndex, CreateSelectedItem(item));
                ResetText();
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The container is assumed to mirror the collection index for index, so the
                // removed position maps directly onto the element to drop.
                _selectedItemsContainer?.Items.RemoveAt(e.OldStartingIndex);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset ||
                     e.Action == NotifyCollectionChangedAction.Replace ||
                     e.Action == NotifyCollectionChangedAction.Move)
            {
                // Reset, Replace and Move are not mapped one by one; the container is rebuilt from
                // the whole collection.
                InitialiseSelectedItemsContainer();
            }

            UpdateShowWatermark();
            if (hadFocus)
            {
                FocusText();
            }
        }

        /// <summary>
        /// Does nothing until the template part is found. A null collection yields an empty list of
        /// item elements, but the text entry is still added.
        /// </summary>
        private void InitialiseSelectedItemsContainer()
        {
            if (_selectedItemsContainer != null)
            {
                _selectedItemsContainer.Items.Clear();

                foreach (object item in SelectedItems ?? new object[0])
                {
                    _selectedItemsContainer.Items.Add(CreateSelectedItem(item));
                }

                // Appending the entry after every item is what keeps container indexes equal to
                // collection indexes.
                _selectedItemsContainer.Items.Add(_textEntry);
                UpdateShowWatermark();
            }
        }

        private MultiSelectBoxSelectedItem CreateSelectedItem(object dataContext)
        {
            MultiSelectBoxSelectedItem selectedItem = new MultiSelectBoxSelectedItem(this)
            {
                DataContext = dataContext,
                Content = dataContext,
                ContentTemplate = ItemTemplate
            };

            // The style is assigned only when one is given, so otherwise the item element keeps
            // its default style.
            if (SelectedItemContainerStyle != null)
            {
                selectedItem.Style = SelectedItemContainerStyle;
            }

            // Each item element follows the control's IsReadOnly, so read-only mode applies to
            // existing items as well.
            selectedItem.SetBinding(MultiSelectBoxSelectedItem.IsReadOnlyProperty, CreateReadOnlyBinding());

            return selectedItem;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateCommonVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateCommonVisualState();
        }

        /// <summary>
        /// Sets the control in question to the Normal or MouseOver state
        /// Takes precedence: IsReadOnly
        /// </summary>
        /// <param name="useTransitions">Should this use transitions? Default is true.</param>
        private void UpdateCommonVisualState(bool useTransitions = true)
        {
            if (IsMouseOver && !IsReadOnly)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }
        }

        /// <summary>
        /// OneWay, so the control's IsReadOnly drives the text entry and the item elements, and
        /// their own values never flow back.
        /// </summary>
        private Binding CreateReadOnlyBinding()
        {
            return new Binding(nameof(IsReadOnly))
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
        }

        /// <summary>
        /// OneWay, so the casing set on the control is applied to the text entry as text is typed.
        /// </summary>
        private Binding CreateCharacterCasingBinding()
        {
            return new Binding(nameof(CharacterCasing))
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
        }
    }
}

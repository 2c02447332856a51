/*
 * Edits a note as a WPF ItemsControl whose items are text and media visuals. A position is an item
 * index plus an offset inside that item. Item bookkeeping, caret and selection hit-testing, key
 * handling and bounded undo are delegated to helper managers built in the constructor. Typing,
 * paste, cut, delete, backspace and automation SetValue all pass through Edit, which wraps the
 * change in the note's edit scope and one undo record. The inner steps delete the target range,
 * insert text or media, place the caret, and re-merge neighbouring text items. Mouse capture plus
 * a timer drives drag selection, and VerticalScrollOffset is kept in step with the template's
 * scroll viewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes;
using Pelravel.Responder.Records.ViewModels.Notes.Clipboard;
using Pelravel.Responder.Records.Views.TextEditing.Data;
using Pelravel.Responder.Records.Views.TextEditing.Extensions;
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Records.Views.TextEditing
{
    [Localizability(LocalizationCategory.Text)]
    public class TextEditor : ItemsControl, IValueProvider
    {
        #region constants

        public const double MediaWidth = 164;
        public const double MediaHeight = 164;
        /// <summary>
        /// Passed to the undo manager as its history limit.
        /// </summary>
        private const int UndoLimit = 20;

        #endregion

        #region properties

        /// <summary>
        /// Changing the bound note moves the event subscriptions and rebuilds the visuals through
        /// OnNoteChanged.
        /// </summary>
        public IEditableNoteViewModel Note
        {
            get => (IEditableNoteViewModel)GetValue(NoteProperty);
            set => SetValue(NoteProperty, value);
        }
        /// <summary>
        /// Two-way mirror of the scroll viewer: scrolling writes this value, and setting it from
        /// outside scrolls the viewer.
        /// </summary>
        public double VerticalScrollOffset
        {
            get => (double)GetValue(VerticalScrollOffsetProperty);
            set => SetValue(VerticalScrollOffsetProperty, value);
        }

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        /// <summary>
        /// Maintained by OnItemsChanged; it is visible only while the item manager reports just the
        /// placeholder.
        /// </summary>
        public Visibility WatermarkVisible
        {
            get => (Visibility)GetValue(WatermarkVisibleProperty);
            set => SetValue(WatermarkVisibleProperty, value);
        }

        /// <summary>
        /// Registered as inheritable, like the brushes and HasKeyboardFocus, so descendant item
        /// visuals see these values without their own bindings.
        /// </summary>
        public string HighlightText
        {
            get => (string)GetValue(HighlightTextProperty);
            set => SetValue(HighlightTextProperty, value);
        }

        public Brush HighlightBrush
        {
            get => (Brush)GetValue(HighlightBrushProperty);
            set => SetValue(HighlightBrushProperty, value);
        }

        public Brush SelectionBrush
        {
            get => (Brush)GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        public Brush SelectionBrushUnfocused
        {
            get => (Brush)GetValue(SelectionBrushUnfocusedProperty);
            set => SetValue(SelectionBrushUnfocusedProperty, value);
        }

        public bool HasKeyboardFocus
        {
            get => (bool)GetValue(HasKeyboardFocusProperty);
            set => SetValue(HasKeyboardFocusProperty, value);
        }

        /// <summary>
        /// Copy, cut and paste are disabled while this is null.
        /// </summary>
        public INotesClipboardManager ClipboardManager
        {
            get => (INotesClipboardManager)GetValue(ClipboardManagerProperty);
            set => SetValue(ClipboardManagerProperty, value);
        }

        public ScrollViewer ScrollViewer => _scrollViewer;

        #endregion

        #region fields

        /// <summary>
        /// The managers hold references to one another, so they are built in dependency order in
        /// the constructor.
        /// </summary>
        private readonly TextEditorSelectionManager _selectionManager;
        private readonly TextEditorItemManager _itemManager;
        private readonly TextEditorKeyPressHandler _keyPressHandler;
        private readonly TextEditorUndoManager _undoManager;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Ticks every 400 ms at background priority during a drag, so the selection follows the
        /// pointer even when the mouse is not moving.
        /// </summary>
        private readonly DispatcherTimer _dragTimer;
        /// <summary>
        /// True from a successful StartDragSelect until mouse capture is lost.
        /// </summary>
        private bool _isDragSelecting;

        #endregion

        #region dependency properties

        public static readonly DependencyProperty NoteProperty =
            DependencyProperty.Register(nameof(Note), typeof(IEditableNoteViewModel), typeof(TextEditor), new PropertyMetadata(null, OnNoteChanged));
        public static readonly DependencyProperty VerticalScrollOffsetProperty =
            DependencyProperty.Register(nameof(VerticalScrollOffset), typeof(double), typeof(TextEditor), new PropertyMetadata(0.0, OnVerticalScrollOffsetChanged));
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(TextEditor), new PropertyMetadata(null));
        public static readonly DependencyProperty WatermarkVisibleProperty =
            DependencyProperty.Register(nameof(WatermarkVisible), typeof(Visibility), typeof(TextEditor), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty HighlightTextProperty =
            DependencyProperty.Register(nameof(HighlightText), typeof(string), typeof(TextEditor), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty HighlightBrushProperty =
            DependencyProperty.Register(nameof(HighlightBrush), typeof(Brush), typeof(TextEditor), new FrameworkPropertyMetadata(Brushes.DeepSkyBlue, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.Register(nameof(SelectionBrush), typeof(Brush), typeof(TextEditor), new FrameworkPropertyMetadata(Brushes.LightBlue, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty SelectionBrushUnfocusedProperty =
            DependencyProperty.Register(nameof(SelectionBrushUnfocused), typeof(Brush), typeof(TextEditor), new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty HasKeyboardFocusProperty =
            DependencyProperty.Register(nameof(HasKeyboardFocus), typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty ClipboardManagerProperty =
            DependencyProperty.Register(nameof(ClipboardManager), typeof(INotesClipboardManager), typeof(TextEditor), new PropertyMetadata(null));

        #endregion

        #region init

        /// <summary>
        /// Points the default style lookup at this type, so the theme's TextEditor template
        /// applies, including PART_ScrollViewer.
        /// </summary>
        static TextEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditor), new FrameworkPropertyMetadata(typeof(TextEditor)));
        }

        public TextEditor()
        {
            // Order matters: the selection manager takes the item manager, the key handler takes
            // the selection manager, and the undo manager takes both.
            _itemManager = new TextEditorItemManager(this);
            _selectionManager = new TextEditorSelectionManager(this, _itemManager);
            _keyPressHandler = new TextEditorKeyPressHandler(this, _selectionManager);
            _undoManager = new TextEditorUndoManager(UndoLimit, _itemManager, _selectionManager);
            _dragTimer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(400) };
            _dragTimer.Tick += DragTimerOnTick;


            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, OnDelete, CanDelete));

            // Cut shares CanCopy: it needs a clipboard manager and a non-empty selection.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, OnCut, CanCopy));

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopy, CanCopy));

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPaste, CanPaste));

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, OnUndo, CanUndo));

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, OnRedo, CanRedo));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no part with this name, the field stays null and
            // ScrollToVerticalOffset does nothing.
            _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TextEditorAutomationPeer(this, _itemManager);
        }

        /// <summary>
        /// Items that are already BaseItemVisual act as their own containers, so no wrapper is
        /// generated around them.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is BaseItemVisual;
        }

        #endregion

        #region commands

        private void CanRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _undoManager.CanRedo;
        }

        private void CanUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _undoManager.CanUndo;
        }

        private void OnRedo(object sender, ExecutedRoutedEventArgs e)
        {
            _undoManager.Redo();
        }

        private void OnUndo(object sender, ExecutedRoutedEventArgs e)
        {
            _undoManager.Undo();
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ClipboardManager != null && _selectionManager.Selection.Range.HasLength;
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste is possible when the clipboard holds either structured note data or plain
            // text.
            e.CanExecute = ClipboardManager != null && (ClipboardManager.ContainsText() || ClipboardManager.ContainsNoteData());
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectionManager.Selection.Range.HasLength;
        }

        private void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        /// <summary>
        /// Copies before deleting; deleting first would copy an already emptied range.
        /// </summary>
        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            OnCopy(sender, e);
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        /// <summary>
        /// The clipboard receives the structured items together with a plain-text version built
        /// from the text items alone.
        /// </summary>
        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            if (_selectionManager.Selection.HasLength)
            {
                var dataItems = GetDataItemsInRange(_selectionManager.Selection.Range);

                if (dataItems.Any())
                {
                    string text = GetTextFromDataItems(dataItems);
                    ClipboardManager.SetNoteData(dataItems, text);
                }
            }
        }

        /// <summary>
        /// Structured note data wins over plain text, so media and item boundaries survive a paste.
        /// Plain text is used only when no note data is present.
        /// </summary>
        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            if (ClipboardManager.ContainsNoteData())
            {
                var items = ClipboardManager.GetNoteData<List<DataItem>>();

                EditAddItemsAtRange(_selectionManager.Selection.Range, items);

                return;
            }

            if (ClipboardManager.ContainsText())
            {
                var text = ClipboardManager.GetText();

                EditAddTextAtRange(_selectionManager.Selection.Range, text);
            }
        }

        #endregion

        #region events

        private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            VerticalScrollOffset = _scrollViewer.VerticalOffset;
        }

        private static void OnNoteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextEditor editor)
            {
                editor.OnNoteChanged(e.OldValue as IEditableNoteViewModel, e.NewValue as IEditableNoteViewModel);
            }
        }

        /// <summary>
        /// Detaches from the old note before attaching to the new one, so only one note drives the
        /// editor. Visuals are rebuilt from the new note's item view models. If a note is set, the
        /// caret moves to its end without scrolling to it.
        /// </summary>
        private void OnNoteChanged(IEditableNoteViewModel oldValue, IEditableNoteViewModel newValue)
        {
            UnHookNoteChanges(oldValue);
            HookNoteChanges(newValue);

            _itemManager.OnNoteItemsChanged(newValue?.NoteItemViewModels);

            if (Note != null)
            {
                _selectionManager.UpdateWithoutScrollingCaret(() =>
                {
                    _selectionManager.MoveCaretToNoteEnd();
                });
            }
        }

        private void UnHookNoteChanges(IEditableNoteViewModel note)
        {
            if (note != null)
            {
                note.AddItemAtPosition -= NoteOnAddItemAtPosition;
                note.OnItemsChanged -= NoteOnOnItemsChanged;
            }
        }

        private void HookNoteChanges(IEditableNoteViewModel note)
        {
            if (note != null)
            {
                note.AddItemAtPosition += NoteOnAddItemAtPosition;
                note.OnItemsChanged += NoteOnOnItemsChanged;
            }
        }

        private void NoteOnAddItemAtPosition(object sender, NewItemEventArgs args)
        {
            EditAddMediaAtPosition(args);
        }

        /// <summary>
        /// Runs inside the note's edit scope but, unlike Edit, opens no undo record.
        /// </summary>
        private void EditAddMediaAtPosition(NewItemEventArgs args)
        {
            Note?.Edit(() =>
            {
                AddMediaAtPosition(args);
            });
        }
        /// <summary>
        /// Clears the selection and inserts at the caret. If no visible item exists at the caret's
        /// index, the media is not inserted.
        /// </summary>
        private void AddMediaAtPosition(NewItemEventArgs args)
        {
            var visual = _itemManager.FindVisibleItemAtIndex(_selectionManager.Caret.Index);
            if (visual != null)
            {
                _selectionManager.ClearSelection();

                InsertMediaAtVisual(visual, _selectionManager.Caret, new EvidenceDataItem()
                {
                    EvidenceItem = args.EvidenceItem
                }, args);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // The base class may raise this before the constructor body has created the item
            // manager, hence the null check.
            if(_itemManager != null)
            {
                WatermarkVisible = _itemManager.IsPlaceholderOnly ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void NoteOnOnItemsChanged(object sender, EventArgs e)
        {
            _itemManager.OnNoteItemsChanged(Note?.NoteItemViewModels);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            UpdateSelectionAtPosition(Mouse.GetPosition(this));
            base.OnContextMenuOpening(e);
            Focus();
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);
            Focus();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            HasKeyboardFocus = true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            HasKeyboardFocus = false;
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Input that is already handled or empty changes nothing.
            if (e.Handled || e.Text.Length == 0)
            {
                return;
            }

            // A carriage return from Enter is stored as "\n", so line breaks are uniform in the
            // note text.
            EditAddTextAtRange(_selectionManager.Selection.Range, e.Text == "\r" ? "\n" : e.Text);

            e.Handled = true;
            base.OnTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            _keyPressHandler.OnPreviewKeyDown(e);
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// With a selection, deletes it. Otherwise it deletes from the previous caret position up
        /// to the caret. If the caret sits at the start of a text item that begins with a newline,
        /// the end moves one step forward so that newline is removed too; for example, a caret at
        /// (3,0) in "\nabc" gives a range ending at (3,1).
        /// </summary>
        internal void OnBackspace()
        {
            TextOffsetRange offsetRange;

            if (_selectionManager.Selection.HasLength)
            {
                offsetRange = _selectionManager.Selection.Range;
            }
            else
            {
                var start = _selectionManager.FindPreviousOffset(_selectionManager.Caret);
                var end = _selectionManager.Caret;

                if (end.Offset == 0)
                {
                    if (_itemManager.FindVisibleItemAtIndex(end.Index) is TextItemVisual textItem)
                    {
                        if (end.Offset < textItem.Length)
                        {
                            if (textItem.Text[end.Offset].IsNewlineChar())
                            {
                                end = _selectionManager.FindNextOffset(_selectionManager.Caret);
                            }
                        }
                    }
                }

                offsetRange = new TextOffsetRange(start, end);
            }

            EditDeleteTextAtRange(offsetRange);
        }

        /// <summary>
        /// Forward delete: removes the selection, or the span from the caret to the next editable
        /// offset.
        /// </summary>
        internal void OnDelete()
        {
            TextOffsetRange offsetRange;

            if (_selectionManager.Selection.HasLength)
            {
                offsetRange = _selectionManager.Selection.Range;
            }
            else
            {
                var end = _selectionManager.FindNextEditOffset(_selectionManager.Caret);
                offsetRange = new TextOffsetRange(_selectionManager.Caret, end);
            }

            EditDeleteTextAtRange(offsetRange);
        }

        internal void OnDeleteSelection()
        {
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);

            if (!e.Handled)
            {
                // Marked handled only when the selection manager actually found a word to select.
                e.Handled = _selectionManager.SelectWordAtPosition(e.GetPosition(this));
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            Focus();
        }

        /// <summary>
        /// Runs before a context menu opens. A click inside the current selection keeps it, so menu
        /// commands act on it. Outside the selection, a media item is selected whole from offset 0
        /// to its length, while in text the selection collapses to the clicked offset.
        /// </summary>
        private void UpdateSelectionAtPosition(Point position)
        {
            var offset = _selectionManager.FindTextOffsetAtPosition(position);

            if (!offset.IntersectRange(_selectionManager.Selection.Range))
            {
                var visual = _selectionManager.FindItemAtOffset(offset);
                if (visual != null)
                {
                    if (visual is MediaItemVisual)
                    {
                        var index = _itemManager.IndexOf(visual);

                        _selectionManager.Selection = new SelectionRange(new TextOffset(index, 0), new TextOffset(index, visual.Length));
                    }
                    else
                    {
                        _selectionManager.Selection = new SelectionRange(offset, offset);
                    }
                }
            }
        }

        internal void OnPanelMouseDown(MouseButtonEventArgs e)
        {
            StartDragSelect(null, e);
        }

        internal void OnItemMouseDown(BaseItemVisual item, MouseButtonEventArgs e)
        {
            StartDragSelect(item, e);
        }

        /// <summary>
        /// Proceeds only if the event is unhandled, the mouse is not already captured, and capture
        /// succeeds. A valid hit moves the caret and starts the timer. An invalid hit releases
        /// capture, which runs OnLostMouseCapture and ends the drag at once.
        /// </summary>
        private void StartDragSelect(BaseItemVisual item, MouseButtonEventArgs e)
        {
            Focus();

            if (!e.Handled && !IsMouseCaptured && CaptureMouse())
            {
                _isDragSelecting = true;

                var offset = item != null
                    ? _selectionManager.FindOffsetFromPosition(item, e.GetPosition(item))
                    : _selectionManager.FindOffsetFromPosition(e.GetPosition(this));

                if (offset.IsValid)
                {
                    _selectionManager.Caret = offset;
                    StartDragTimer();
                }
                else
                {
                    ReleaseMouseCapture();
                }

                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Extends the selection only while captured with the left button held, and only for a
            // drag started by StartDragSelect.
            if (IsMouseCaptured && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (_isDragSelecting)
                {
                    var position = e.GetPosition(this);
                    var offset = _selectionManager.FindTextOffsetAtPosition(position);

                    if (offset.IsValid)
                    {
                        _selectionManager.UpdateSelection(offset, true);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // The drag is ended in OnLostMouseCapture, so that also happens when capture is lost
            // for any other reason.
            ReleaseMouseCapture();
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            // Makes a final selection update at the release point before stopping the timer.
            if (_isDragSelecting)
            {
                _isDragSelecting = false;

                var offset = _selectionManager.FindTextOffsetAtPosition(e.GetPosition(this));
                _selectionManager.UpdateSelection(offset, true);

                StopDragTimer();
            }
        }

        private void StartDragTimer()
        {
            if (_isDragSelecting)
            {
                _dragTimer.Start();
            }
        }

        private void StopDragTimer()
        {
            _dragTimer.Stop();
        }

        private void DragTimerOnTick(object sender, EventArgs e)
        {
            var position = Mouse.GetPosition(this);
            var offset = _selectionManager.FindTextOffsetAtPosition(position);

            _selectionManager.UpdateSelection(offset, true);
        }

        #endregion

        #region modify methods

        /// <summary>
        /// Does nothing without a note. Bracketing the action with StartRecord and EndRecord makes
        /// a compound change, such as replacing a selection with typed text, undo as a single step.
        /// </summary>
        private void Edit(Action editAction)
        {
            Note?.Edit(() =>
            {
                _undoManager.StartRecord();

                editAction.Invoke();

                _undoManager.EndRecord();
            });
        }

        private void EditAddItemsAtRange(TextOffsetRange range, List<DataItem> items)
        {
            Edit(() => { AddItemsAtRange(range, items); });
        }

        /// <summary>
        /// Invalid ranges are ignored. The range is cleared first, then each item is inserted at
        /// the caret. Every insertion moves the caret forward, so pasted items keep their order.
        /// Non-text items take the media path with empty event args.
        /// </summary>
        private void AddItemsAtRange(TextOffsetRange range, List<DataItem> items)
        {
            if (!range.IsValid)
            {
                return;
            }

            DeleteTextAtRange(range);

            foreach (var dataItem in items)
            {
                var visual = _itemManager.FindVisibleItemAtIndex(_selectionManager.Caret.Index);

                if (dataItem.Type == NoteItemType.Text)
                {
                    InsertTextAtVisual(visual, _selectionManager.Caret, dataItem.Data);
                }
                else
                {
                    InsertMediaAtVisual(visual, _selectionManager.Caret, dataItem, NewItemEventArgs.Empty);
                }
            }

            Focus();
        }

        private void EditAddTextAtRange(TextOffsetRange range, string text)
        {
            Edit(() => { AddTextAtRange(range, text); });
        }

        /// <summary>
        /// Looks up the first affected item and its predecessor's length before deleting, because
        /// deletion can remove the first item or merge text into the predecessor. If the first item
        /// is no longer at the start index afterwards, insertion moves to the predecessor's old
        /// end, or to the caret when there is no predecessor. Example: with "hello" at index 1, a
        /// selected media item at 2 and text at 3, deletion removes the media and merges the
        /// following text into index 1 after a newline. Typing then lands at (1,5), just before
        /// that joining newline.
        /// </summary>
        private void AddTextAtRange(TextOffsetRange range, string text)
        {
            if (!range.IsValid)
            {
                return;
            }

            var firstVisual = _itemManager.FindVisibleItemAtIndex(range.MinOffset.Index);
            var previousVisual = _itemManager.FindVisibleItemAtIndex(range.MinOffset.Index - 1);
            var previousLength = previousVisual?.Length ?? 0;
            DeleteTextAtRange(range);

            var start = range.MinOffset;
            if (firstVisual != null && _itemManager.IndexOf(firstVisual) != start.Index)
            {
                start = (previousVisual != null) ? new TextOffset(start.Index - 1, previousLength) : _selectionManager.Caret;
            }
            var visual = _itemManager.FindVisibleItemAtIndex(start.Index);
            if (visual != null)
            {
                InsertTextAtVisual(visual, start, text);
            }
            else
            {
                // Without a visual at the start index nothing is inserted; only the caret moves.
                _selectionManager.Caret = start;
            }

            Focus();
        }

        private void EditDeleteTextAtRange(TextOffsetRange range)
        {
            Edit(() => { DeleteTextAtRange(range); });
        }

        /// <summary>
        /// The per-item ranges are materialized with ToList because deleting changes the item list
        /// being searched. Afterwards, text items from one before to one after the range are
        /// merged, so text split around removed media joins up again. Focus is restored even when
        /// the range is empty.
        /// </summary>
        private void DeleteTextAtRange(TextOffsetRange range)
        {
            if (range.HasLength && range.IsValid)
            {
                var visualRanges = _selectionManager.FindItemRangesAtTextRange(range)
                    .ToList();

                foreach (var (visual, visualRange) in visualRanges)
                {
                    DeleteVisualRange(visual, visualRange);
                }

                MergeText(range.MinOffset.Index - 1, range.MaxOffset.Index + 1);
            }

            Focus();
        }

        /// <summary>
        /// A range covering the whole item removes it and puts the caret at the end of the previous
        /// item, or at (0,0) when the first item was removed. For example, removing item 3 leaves
        /// the caret at (2, length of item 2). Partial ranges apply only to text items and put the
        /// caret at the range start. A zero-length range also moves the caret one step left.
        /// </summary>
        private void DeleteVisualRange(BaseItemVisual visual, TextRange textRange)
        {
            var index = _itemManager.IndexOf(visual);

            if (visual.Length <= textRange.Length)
            {
                _itemManager.RemoveItem(visual);

                var targetIndex = Math.Max(0, index - 1);
                var targetVisual = _itemManager.FindVisibleItemAtIndex(targetIndex);
                _selectionManager.Caret = new TextOffset(targetIndex, index > 0 && targetVisual != null ? targetVisual.Length : 0);
            }
            else if (visual is TextItemVisual textItem)
            {
                _itemManager.RemoveText(textItem, textRange);

                _selectionManager.Caret = new TextOffset(index, textRange.MinOffset);

                if (textRange.Length == 0)
                {
                    _selectionManager.MoveCaretLeft();
                }
            }
        }

        /// <summary>
        /// Chooses the insertion rule by the type of the item at the caret; any other visual type
        /// inserts nothing.
        /// </summary>
        private void InsertMediaAtVisual(BaseItemVisual visual, TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            if (visual is TextItemVisual textVisual)
            {
                InsertMediaAtTextVisual(textVisual, offset, media, args);
            }
            else if (visual is MediaItemVisual)
            {
                InsertMediaAtMediaVisual(offset, media, args);
            }
        }

        private void InsertTextAtVisual(BaseItemVisual visual, TextOffset offset, string text)
        {
            if (visual is TextItemVisual textVisual)
            {
                InsertTextAtTextVisual(textVisual, offset, text);
            }
            else if (visual is MediaItemVisual)
            {
                InsertTextAtMediaVisual(offset, text);
            }
        }

        /// <summary>
        /// At offset 0 the media goes before the text item, and at or past the end it goes after
        /// it. Otherwise the text is split around the media. Example: "hello" at index 4 with
        /// offset 2 keeps "he" at 4, puts the media at 5 and "llo" at 6, with the caret at (6,0).
        /// </summary>
        private void InsertMediaAtTextVisual(TextItemVisual textVisual, TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            if (offset.Offset == 0)
            {
                _itemManager.InsertMedia(offset.Index, media, args);

                _selectionManager.Caret = new TextOffset(offset.Index, 1);
            }
            else if (offset.Offset >= textVisual.Length)
            {
                _itemManager.InsertMedia(offset.Index + 1, media, args);

                _selectionManager.Caret = new TextOffset(offset.Index + 1, 1);
            }
            else
            {
                var postString = textVisual.Text.Substring(offset.Offset);

                _itemManager.RemoveText(textVisual, new TextRange(offset.Offset, textVisual.Text.Length));
                _itemManager.InsertMedia(offset.Index + 1, media, args);
                _itemManager.InsertText(offset.Index + 2, postString);
                _selectionManager.Caret = new TextOffset(offset.Index + 2, 0);
            }
        }

        /// <summary>
        /// On a media item, offset 0 inserts before it and any other offset inserts after it.
        /// </summary>
        private void InsertMediaAtMediaVisual(TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            if (offset.Offset == 0)
            {
                _itemManager.InsertMedia(offset.Index, media, args);

                _selectionManager.Caret = new TextOffset(offset.Index, 1);
            }
            else
            {
                _itemManager.InsertMedia(offset.Index + 1, media, args);

                _selectionManager.Caret = new TextOffset(offset.Index + 1, 1);
            }
        }

        /// <summary>
        /// A placeholder gets a new text item at its index instead of having text inserted into it.
        /// In both cases the caret lands after the inserted text; for example, offset 3 plus "ab"
        /// gives offset 5.
        /// </summary>
        private void InsertTextAtTextVisual(TextItemVisual textVisual, TextOffset offset, string text)
        {
            if (_itemManager.IsPlaceholder(textVisual))
            {
                _itemManager.InsertText(offset.Index, text);
            }
            else
            {
                _itemManager.InsertText(textVisual, offset.Offset, text);
            }

            _selectionManager.Caret = new TextOffset(offset.Index, offset.Offset + text.Length);
        }

        /// <summary>
        /// Text never goes inside a media item. Before the media, the text is appended on a new
        /// line to a preceding text item, or becomes a new item at the media's index. After the
        /// media, it is prepended with a trailing newline to a following text item, or becomes a
        /// new item after the media.
        /// </summary>
        private void InsertTextAtMediaVisual(TextOffset offset, string text)
        {
            if (offset.Offset == 0)
            {
                if (_itemManager.FindVisibleItemAtIndex(offset.Index - 1) is TextItemVisual textVisual)
                {
                    _itemManager.InsertText(textVisual, textVisual.Length, $"\n{text}");

                    // Length is read after the insert, so the caret lands at the new end of the
                    // preceding item.
                    _selectionManager.Caret = new TextOffset(offset.Index - 1, textVisual.Length);
                }
                else
                {
                    _itemManager.InsertText(offset.Index, text);

                    _selectionManager.Caret = new TextOffset(offset.Index, text.Length);
                }
            }
            else
            {
                if (_itemManager.FindVisibleItemAtIndex(offset.Index + 1) is TextItemVisual textVisual)
                {
                    InsertTextAtTextVisual(textVisual, new TextOffset(offset.Index + 1, 0), $"{text}\n");

                    // The caret stops after the typed text, before the newline that separates it
                    // from the existing text.
                    _selectionManager.Caret = new TextOffset(offset.Index + 1, text.Length);
                }
                else
                {
                    _itemManager.InsertText(offset.Index + 1, text);

                    _selectionManager.Caret = new TextOffset(offset.Index + 1, text.Length);
                }
            }
        }

        /// <summary>
        /// Indices are clamped to the item list and placeholders are skipped. Each text item that
        /// directly follows a text item is appended to it after "\n" and then removed. prevItem
        /// stays on the merge target, so a run of three text items collapses into one, while a
        /// media item ends the run. Example: ["a", "b", media, "c"] becomes ["a\nb", media, "c"].
        /// </summary>
        private void MergeText(int startIndex, int endIndex)
        {
            startIndex = Math.Max(0, startIndex);
            endIndex = Math.Min(Items.Count - 1, endIndex);

            if (endIndex > startIndex)
            {
                TextOffsetRange range = new TextOffsetRange(new TextOffset(startIndex, 0), new TextOffset(endIndex, 0));

                var visuals = _selectionManager.FindItemsAtTextRange(range)
                    .Where(x => !_itemManager.IsPlaceholder(x))
                    .ToList();

                if (visuals.Count > 0)
                {
                    var prevItem = visuals[0];

                    for (int i = 1; i < visuals.Count; i++)
                    {
                        var visual = visuals[i];

                        if (prevItem is TextItemVisual prevTextItem)
                        {
                            if (visual is TextItemVisual textItem)
                            {
                                _itemManager.InsertText(prevTextItem, prevTextItem.Length, $"\n{textItem.Text}");
                                _itemManager.RemoveItem(textItem);

                                continue;
                            }
                        }

                        prevItem = visual;
                    }
                }
            }
        }

        #endregion

        #region scroll

        private static void OnVerticalScrollOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextEditor editor)
            {
                editor.ScrollToVerticalOffset();
            }
        }

        private void ScrollToVerticalOffset()
        {
            if (_scrollViewer != null)
            {
                // Skips when the viewer already holds the value, which stops the ScrollChanged
                // write-back from re-scrolling. The target offset is captured before the deferred
                // call, so a later change cannot alter this request.
                if (!Equals(VerticalScrollOffset, _scrollViewer.VerticalOffset))
                {
                    var offset = VerticalScrollOffset;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _scrollViewer.ScrollToVerticalOffset(offset);
                    }), DispatcherPriority.Background);
                }
            }
        }

        public void ScrollPageUp(bool maintainSelection)
        {
            ScrollPage(VerticalDirection.UP, maintainSelection);
        }

        public void ScrollPageDown(bool maintainSelection)
        {
            ScrollPage(VerticalDirection.DOWN, maintainSelection);
        }

        /// <summary>
        /// The caret's position is recorded before paging. PageUp and PageDown only move the offset
        /// once layout runs, so the caret or selection is updated in a background-priority callback
        /// using the distance actually scrolled. For example, paging down from 300 to 800 passes a
        /// distance of 500, and near the end a shorter distance is passed.
        /// </summary>
        private void ScrollPage(VerticalDirection direction, bool maintainSelection)
        {
            var startOffset = _scrollViewer.VerticalOffset;
            var startPosition = _selectionManager.GetAbsolutePositionOfCaret(startOffset, _scrollViewer.ViewportHeight);

            switch (direction)
            {
                case VerticalDirection.UP:
                    _scrollViewer.PageUp();
                    break;
                case VerticalDirection.DOWN:
                    _scrollViewer.PageDown();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }

            _scrollViewer.Dispatcher.InvokeAsync(new Action(() =>
            {
                var currentOffset = _scrollViewer.VerticalOffset;
                var distance = currentOffset - startOffset;

                // With maintainSelection the selection is extended over the scrolled distance;
                // otherwise only the caret moves.
                if (maintainSelection)
                {
                    _selectionManager.UpdateSelectionVertically(startPosition, currentOffset, distance, direction);
                }
                else
                {
                    _selectionManager.MoveCaretVertically(startPosition, currentOffset, distance, direction);
                }
            }), DispatcherPriority.Background);
        }

        #endregion

        #region IValueProvider

        public bool IsReadOnly => false;

        /// <summary>
        /// Returns the text of the whole note regardless of the current selection; media items add
        /// nothing to it.
        /// </summary>
        public string Value => GetTextInRange(_selectionManager.GetAllSelectionRange().Range);

        /// <summary>
        /// Replaces the current selection, or inserts at the caret, as an ordinary undoable edit
        /// rather than replacing the whole content.
        /// </summary>
        public void SetValue(string value)
        {
            EditAddTextAtRange(_selectionManager.Selection.Range, value);
        }

        private string GetTextInRange(TextOffsetRange range)
        {
            var dataItems = GetDataItemsInRange(range);

            return GetTextFromDataItems(dataItems);
        }

        /// <summary>
        /// Splits the range per item, skips zero-length pieces, and converts each piece into a data
        /// item covering just that part.
        /// </summary>
        private List<DataItem> GetDataItemsInRange(TextOffsetRange range)
        {
            return _selectionManager.FindItemRangesAtTextRange(range)
                .Where(x => x.Item2.Length > 0)
                .Select(x => x.Item1.ToItemModel(x.Item2)).ToList();
        }

        private string GetTextFromDataItems(IReadOnlyCollection<DataItem> dataItems)
        {
            if (dataItems == null || !dataItems.Any())
            {
                return string.Empty;
            }

            // Only text items contribute, joined by '\n'; for example, "ab", media, "cd" gives
            // "ab\ncd".
            return string.Join('\n', dataItems.Where(x => x.Type == NoteItemType.Text).Select(x => x.Data));
        }

        #endregion
    }
}

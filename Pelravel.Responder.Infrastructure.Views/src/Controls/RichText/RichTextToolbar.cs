/*
 * Mirrors the formatting of a RichTextEditor's selection in bindable dependency properties, and
 * writes changes made to those properties back to the selection. InitializeEditor hooks the
 * editor's selection and text events. Those events queue UpdateState on the dispatcher, which
 * reads the range's values into the properties. A change to a property runs its callback, which
 * applies the value through SetSelectionValue, SetSelectionMultiValues or RunSelectionCommand. All
 * three share the _isUpdating flag with UpdateState, so values written while syncing from the
 * editor are never applied back to it. Indentation, colours, hyperlinks, clearing and undo/redo
 * are exposed as lazily created commands and public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Properties = Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public class RichTextToolbar : Control
	{
		/// <summary>
		/// Set only by InitializeEditor. Every member that touches the selection dereferences it
		/// without a check, except CanUndo and CanRedo.
		/// </summary>
		private RichTextEditor _editor;
		/// <summary>
		/// Re-entrancy guard. It is true while UpdateState copies editor values into the
		/// properties, and while a change is being applied. The property callbacks then route into
		/// methods that return early, so syncing never re-applies or toggles formatting.
		/// </summary>
		private bool _isUpdating;
		/// <summary>
		/// Command fields are created on first access of their property and then reused.
		/// RaiseCommandChanges relies on the undo and redo instances being the ones bound.
		/// </summary>
		private ActionCommandBase _increaseIndentCommand;
		private ActionCommandBase _decreaseIndentCommand;
		private ActionCommandBase _clearFormattingCommand;
		private ActionCommand<string> _setForegroundCommand;
		private ActionCommand<string> _setBackgroundCommand;
		private ActionCommandBase _showHyperlinkCommand;
		private ActionCommandBase _undoCommand;
		private ActionCommandBase _redoCommand;

		/// <summary>
		/// Amount added to or subtracted from a paragraph's TextIndent by UpdateIndentation.
		/// </summary>
		private const double IndentationStep = 20;
		/// <summary>
		/// The property callbacks on these registrations apply the new value to the editor
		/// selection. WPF only invokes a callback when the value actually changes, so setting the
		/// current value again applies nothing.
		/// </summary>
		public static readonly DependencyProperty CurrentStyleProperty = DependencyProperty.Register(
			nameof(CurrentStyle), typeof(RichTextHeadingStyle), typeof(RichTextToolbar),
			new PropertyMetadata(RichTextHeadingStyle.Normal, OnCurrentStyleChanged));

		public static readonly DependencyProperty CurrentFontFamilyProperty = DependencyProperty.Register(
			nameof(CurrentFontFamily), typeof(RichTextFontFamily), typeof(RichTextToolbar),
			new PropertyMetadata(RichTextFontFamily.Default, OnFontFamilyChanged));

		public static readonly DependencyProperty CurrentFontSizeProperty = DependencyProperty.Register(
			nameof(CurrentFontSize), typeof(RichTextFontSize), typeof(RichTextToolbar),
			new PropertyMetadata(RichTextFontSize.F3, OnFontSizeChanged));

		public static readonly DependencyProperty IsBoldProperty = DependencyProperty.Register(nameof(IsBold),
			typeof(bool), typeof(RichTextToolbar), new PropertyMetadata(default(bool), OnIsBoldChanged));

		public static readonly DependencyProperty IsItalicProperty = DependencyProperty.Register(nameof(IsItalic),
			typeof(bool), typeof(RichTextToolbar), new PropertyMetadata(default(bool), OnIsItalicChanged));

		public static readonly DependencyProperty IsUnderlineProperty = DependencyProperty.Register(nameof(IsUnderline),
			typeof(bool), typeof(RichTextToolbar), new PropertyMetadata(default(bool), OnIsUnderlineChanged));

		public static readonly DependencyProperty IsStrikethroughProperty = DependencyProperty.Register(
			nameof(IsStrikethrough), typeof(bool), typeof(RichTextToolbar),
			new PropertyMetadata(default(bool), OnIsStrikethroughChanged));

		public static readonly DependencyProperty IsNumericListProperty = DependencyProperty.Register(
			nameof(IsNumericList), typeof(bool), typeof(RichTextToolbar),
			new PropertyMetadata(default(bool), OnIsNumericListChanged));

		public static readonly DependencyProperty IsBulletListProperty = DependencyProperty.Register(
			nameof(IsBulletList), typeof(bool), typeof(RichTextToolbar),
			new PropertyMetadata(default(bool), OnIsBulletListChanged));

		public static readonly DependencyProperty CurrentTextAlignmentProperty = DependencyProperty.Register(
			nameof(CurrentTextAlignment), typeof(TextAlignment), typeof(RichTextToolbar),
			new PropertyMetadata(TextAlignment.Left, OnCurrentTextAlignmentChanged));

		public static readonly DependencyProperty IsBlockQuoteProperty = DependencyProperty.Register(
			nameof(IsBlockQuote), typeof(bool), typeof(RichTextToolbar),
			new PropertyMetadata(default(bool), OnIsBlockQuoteChanged));

		/// <summary>
		/// The option lists are assigned once here and exposed as get-only lists for the toolbar
		/// template to bind to. TextAlignments contains every TextAlignment enum value.
		/// </summary>
		public RichTextToolbar()
		{
			FontSizes = RichTextFontSize.AllFontSizes;
			Styles = RichTextHeadingStyle.AllStyles;
			FontFamilies = RichTextFontFamily.AllFontFamilies;
			TextAlignments = Enum.GetValues<TextAlignment>().ToList();
		}

		public List<RichTextHeadingStyle> Styles { get; }

		public List<RichTextFontFamily> FontFamilies { get; }
		public List<RichTextFontSize> FontSizes { get; }

		public List<TextAlignment> TextAlignments { get; }

		public RichTextHeadingStyle CurrentStyle
		{
			get => (RichTextHeadingStyle) GetValue(CurrentStyleProperty);
			set => SetValue(CurrentStyleProperty, value);
		}

		public RichTextFontFamily CurrentFontFamily
		{
			get => (RichTextFontFamily) GetValue(CurrentFontFamilyProperty);
			set => SetValue(CurrentFontFamilyProperty, value);
		}

		public RichTextFontSize CurrentFontSize
		{
			get => (RichTextFontSize) GetValue(CurrentFontSizeProperty);
			set => SetValue(CurrentFontSizeProperty, value);
		}

		public bool IsBold
		{
			get => (bool) GetValue(IsBoldProperty);
			set => SetValue(IsBoldProperty, value);
		}

		public bool IsItalic
		{
			get => (bool) GetValue(IsItalicProperty);
			set => SetValue(IsItalicProperty, value);
		}

		public bool IsUnderline
		{
			get => (bool) GetValue(IsUnderlineProperty);
			set => SetValue(IsUnderlineProperty, value);
		}

		public bool IsStrikethrough
		{
			get => (bool) GetValue(IsStrikethroughProperty);
			set => SetValue(IsStrikethroughProperty, value);
		}

		public bool IsNumericList
		{
			get => (bool) GetValue(IsNumericListProperty);
			set => SetValue(IsNumericListProperty, value);
		}

		public bool IsBulletList
		{
			get => (bool) GetValue(IsBulletListProperty);
			set => SetValue(IsBulletListProperty, value);
		}

		public TextAlignment CurrentTextAlignment
		{
			get => (TextAlignment) GetValue(CurrentTextAlignmentProperty);
			set => SetValue(CurrentTextAlignmentProperty, value);
		}

		public bool IsBlockQuote
		{
			get => (bool) GetValue(IsBlockQuoteProperty);
			set => SetValue(IsBlockQuoteProperty, value);
		}

		/// <summary>
		/// CanUndo and CanRedo are re-queried only when RaiseCommandChanges runs, which happens
		/// after initialization and after text changes.
		/// </summary>
		public ICommand UndoCommand => _undoCommand ?? (_undoCommand = new ActionCommand(Undo, CanUndo));

		public ICommand RedoCommand => _redoCommand ?? (_redoCommand = new ActionCommand(Redo, CanRedo));

		public ICommand IncreaseIndentCommand => _increaseIndentCommand ??
		                                         (_increaseIndentCommand =
			                                         new ActionCommand(() =>
				                                         RunSelectionCommand(EditingCommands.IncreaseIndentation)));

		public ICommand DecreaseIndentCommand => _decreaseIndentCommand ??
		                                         (_decreaseIndentCommand =
			                                         new ActionCommand(() =>
				                                         RunSelectionCommand(EditingCommands.DecreaseIndentation)));

		public ICommand ClearFormattingCommand => _clearFormattingCommand ??
		                                          (_clearFormattingCommand =
			                                          new ActionCommand(() =>
				                                          SetSelectionMultiValues(ClearFormattingUnsafe)));

		/// <summary>
		/// The string parameter is a resource key. It is resolved to a brush in
		/// SetForegroundUnsafe, and an unknown key changes nothing.
		/// </summary>
		public ICommand SetForegroundCommand => _setForegroundCommand ??
		                                        (_setForegroundCommand = new ActionCommand<string>(o =>
			                                        SetSelectionMultiValues(() => SetForegroundUnsafe(o))));

		/// <summary>
		/// A null parameter removes the highlight. A key is resolved to a brush in
		/// SetBackgroundUnsafe.
		/// </summary>
		public ICommand SetBackgroundCommand => _setBackgroundCommand ??
		                                        (_setBackgroundCommand = new ActionCommand<string>(o =>
			                                        SetSelectionMultiValues(() => SetBackgroundUnsafe(o))));

		public ICommand ShowHyperlinkCommand => _showHyperlinkCommand ??
		                                        (_showHyperlinkCommand = new ActionCommand(ShowHyperlink));

		/// <summary>
		/// Must be called before any command or method that reads _editor. The final call syncs the
		/// properties to the initial selection and refreshes undo/redo availability. Calling it
		/// again adds handlers to the new editor without removing those on the previous one.
		/// </summary>
		public void InitializeEditor(RichTextEditor editor)
		{
			_editor = editor;
			_editor.SelectionChanged += EditorOnSelectionChanged;
			_editor.TextChanged += EditorOnTextChanged;
			UpdateStateAndRaiseCommandChanges();
		}

		public void DecreaseFontSize()
		{
			// When the selection mixes sizes, the range read returns the fallback 0. No size is
			// below 0, so decreasing does nothing in that case.
			double currentFontSize = _editor.Selection.GetValueInRange<double>(TextElement.FontSizeProperty, 0d);

			// Picks the largest size strictly below the current one. For example, with sizes 10,
			// 12 and 16 and a selection at 14, ordering gives 16, 12, 10 and the first below 14 is
			// 12. Assigning CurrentFontSize triggers OnFontSizeChanged, which applies it.
			var fontSize = FontSizes.OrderByDescending(x => x.XamlFontSize)
				.FirstOrDefault(x => x.XamlFontSize < currentFontSize);
			if (fontSize != null) CurrentFontSize = fontSize;
		}

		public void IncreaseFontSize()
		{
			double currentFontSize = _editor.Selection.GetValueInRange<double>(TextElement.FontSizeProperty, 0d);

			// Takes the first entry in list order that is above the current size, so the result is
			// the next larger size only if FontSizes is ascending. With the fallback 0 for a mixed
			// selection, it picks the first entry.
			var fontSize = FontSizes.FirstOrDefault(x => x.XamlFontSize > currentFontSize);
			if (fontSize != null) CurrentFontSize = fontSize;
		}

		public bool CanAffectIndentation()
		{
			// False as soon as any paragraph in the selection sits directly inside a ListItem. An
			// empty paragraph set yields true.
			return _editor.Selection.GetParagraphsInRange().All(x => x.Parent is not ListItem);
		}

		public void DecreaseIndentation() => UpdateIndentation(-IndentationStep);

		public void IncreaseIndentation() => UpdateIndentation(IndentationStep);

		private void UpdateIndentation(double step)
		{
			// All paragraphs are changed inside one RunMultiChange call.
			_editor.RunMultiChange(() =>
			{
				foreach (var paragraph in _editor.Selection.GetParagraphsInRange())
				{
					// Clamps the result to the range 0 to 160. An indent of 150 raised by 20
					// becomes 160, and 10 lowered by 20 becomes 0. Assignment is skipped when the
					// clamp leaves the value unchanged.
					double newIndent = Math.Min(Math.Max(0, paragraph.TextIndent + step), 40 * 4);
					if (!Equals(paragraph.TextIndent, newIndent)) paragraph.TextIndent = newIndent;
				}
			});
		}

		/// <summary>
		/// UpdateState is queued at Input priority instead of running inside the event, so the
		/// properties are read after the editor's handler has returned.
		/// </summary>
		private void EditorOnSelectionChanged(object sender, RoutedEventArgs e) =>
			Dispatcher.InvokeAsync(UpdateState, System.Windows.Threading.DispatcherPriority.Input);

		/// <summary>
		/// Text changes also refresh undo/redo availability, since editing is what changes the undo
		/// stack.
		/// </summary>
		private void EditorOnTextChanged(object sender, TextChangedEventArgs e) =>
			Dispatcher.InvokeAsync(UpdateStateAndRaiseCommandChanges, System.Windows.Threading.DispatcherPriority.Input);

		private void UpdateStateAndRaiseCommandChanges()
		{
			UpdateState();
			RaiseCommandChanges();
		}

		private void UpdateState()
		{
			// Every property set below fires its change callback. The flag makes those callbacks
			// no-ops, so reading state never writes back to the document.
			_isUpdating = true;
			// Each read passes a fallback that is returned when the range does not have a single
			// value. A null font family is mapped to a null CurrentFontFamily.
			var fontFamily = _editor.Selection.GetValueInRange<FontFamily>(TextElement.FontFamilyProperty, null);
			double fontSize = _editor.Selection.GetValueInRange<double>(TextElement.FontSizeProperty, 0d);
			var margin = _editor.Selection.GetValueInRange<Thickness>(Block.MarginProperty, default);
			var padding = _editor.Selection.GetValueInRange<Thickness>(Block.PaddingProperty, default);
			var borderThickness = _editor.Selection.GetValueInRange<Thickness>(Block.BorderThicknessProperty, default);
			var borderBrush = _editor.Selection.GetValueInRange<Brush>(Block.BorderBrushProperty, null);
			var fontWeight = _editor.Selection.GetValueInRange(TextElement.FontWeightProperty, FontWeights.Normal);
			var fontStyle = _editor.Selection.GetValueInRange(TextElement.FontStyleProperty, FontStyles.Normal);
			var markerStyle = _editor.Selection.GetMarkerStyleInRange();
			var alignment = _editor.Selection.GetValueInRange(Block.TextAlignmentProperty, TextAlignment.Left);
			var decorations =
				_editor.Selection.GetValueInRange<TextDecorationCollection>(Inline.TextDecorationsProperty, null);
			// The heading style is matched on the paragraph font size rather than the range size.
			// This means inline size changes inside a heading do not hide the heading style.
			double paragraphFontSize = _editor.Selection.GetValueInParagraph<double>(TextElement.FontSizeProperty, 0d);

			CurrentFontFamily = fontFamily != null ? FontFamilies.FirstOrDefault(x => x.IsMatch(fontFamily)) : null;
			// When no entry matches, FirstOrDefault returns null. The size callback ignores null
			// because its type test fails.
			CurrentFontSize = FontSizes.FirstOrDefault(x => x.IsMatch(fontSize));
			CurrentTextAlignment = alignment;
			IsBold = fontWeight == FontWeights.Bold;
			IsItalic = fontStyle == FontStyles.Italic;
			// Underline and strikethrough are read separately from the same collection, because
			// GetTextDecorations can combine both on one range.
			IsUnderline = decorations != null && decorations.Any(x => x.Location == TextDecorationLocation.Underline);
			IsStrikethrough = decorations != null &&
			                  decorations.Any(x => x.Location == TextDecorationLocation.Strikethrough);
			IsNumericList = markerStyle == TextMarkerStyle.Decimal;
			IsBulletList = markerStyle == TextMarkerStyle.Disc;
			// Block quote is detected from the four block properties together, which are the ones
			// SetBlockQuoteValueUnsafe writes.
			IsBlockQuote = BlockQuoteStyle.IsMatch(margin, padding, borderThickness, borderBrush);
			// A heading is recognised by paragraph size together with border brush, which are the
			// two values SetStyleValueUnsafe writes. Anything unmatched shows as Normal.
			CurrentStyle = Styles.FirstOrDefault(x => x.IsMatch(paragraphFontSize, borderBrush)) ??
			               RichTextHeadingStyle.Normal;
			_isUpdating = false;
		}

		private void RaiseCommandChanges()
		{
			_undoCommand?.RaiseCanExecuteChanged();
			_redoCommand?.RaiseCanExecuteChanged();
		}

		private static void OnCurrentStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			// Applies a heading, or Normal, inside one multi-change. This step is skipped while
			// UpdateState is syncing the property.
			toolbar.SetSelectionMultiValues(() => { toolbar.SetStyleValueUnsafe((RichTextHeadingStyle) e.NewValue); });
		}

		private static void OnFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			if (e.NewValue is RichTextFontSize fontSize)
				toolbar.SetSelectionValue(TextElement.FontSizeProperty, fontSize.XamlFontSize);
		}

		private static void OnFontFamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			if (e.NewValue is RichTextFontFamily fontFamily)
				toolbar.SetSelectionValue(TextElement.FontFamilyProperty, fontFamily.FontFamily);
		}

		/// <summary>
		/// Bold, italic, lists and alignment run WPF editing commands, which toggle rather than
		/// set. The new value is ignored, and correctness depends on the property changing only
		/// when the user clicks, never during a sync.
		/// </summary>
		private static void OnIsBoldChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.RunSelectionCommand(EditingCommands.ToggleBold);
		}

		private static void OnIsItalicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.RunSelectionCommand(EditingCommands.ToggleItalic);
		}

		private static void OnIsUnderlineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.OnIsUnderlineChanged();
		}

		private static void OnIsStrikethroughChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.OnIsStrikethroughChanged();
		}

		private void OnIsUnderlineChanged()
		{
			// The other decoration is re-read from the selection rather than taken from the
			// property, so the existing strikethrough is kept when underline changes.
			var deco = _editor.Selection.GetValueInRange<TextDecorationCollection>(Inline.TextDecorationsProperty, null);
			bool isStrikethrough = deco != null &&
			                       deco.Any(x => x.Location == TextDecorationLocation.Strikethrough);
			SetSelectionValue(Inline.TextDecorationsProperty, GetTextDecorations(isStrikethrough, IsUnderline));
		}

		private void OnIsStrikethroughChanged()
		{
			var deco = _editor.Selection.GetValueInRange<TextDecorationCollection>(Inline.TextDecorationsProperty, null);
			bool isUnderline = deco != null &&
			                   deco.Any(x => x.Location == TextDecorationLocation.Underline);
			SetSelectionValue(Inline.TextDecorationsProperty, GetTextDecorations(IsStrikethrough, isUnderline));
		}

		/// <summary>
		/// Builds the decoration collection from the two flags. Both flags give a new two-item
		/// collection, one flag gives the shared TextDecorations set, and neither gives null, which
		/// removes decorations.
		/// </summary>
		private TextDecorationCollection GetTextDecorations(bool isStrikethrough, bool isUnderline)
		{
			if (isStrikethrough && isUnderline)
				return new TextDecorationCollection(new List<TextDecoration>
					{TextDecorations.Strikethrough[0], TextDecorations.Underline[0]});
			if (isStrikethrough) return TextDecorations.Strikethrough;
			if (isUnderline) return TextDecorations.Underline;
			return null;
		}

		private static void OnIsNumericListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.RunSelectionCommand(EditingCommands.ToggleNumbering);
		}

		private static void OnIsBulletListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			toolbar.RunSelectionCommand(EditingCommands.ToggleBullets);
		}

		private static void OnCurrentTextAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			// The alignment is mapped to its routed editing command by the ToRoutedCommand
			// extension.
			if (e.NewValue is TextAlignment alignment)
				toolbar.RunSelectionCommand(alignment.ToRoutedCommand());
		}

		private static void OnIsBlockQuoteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not RichTextToolbar toolbar) return;
			// Turning quote on applies the default quote style. Turning it off resets margin,
			// padding, border and paragraph size to plain values.
			if ((bool) e.NewValue)
				toolbar.SetSelectionMultiValues(() => { toolbar.SetBlockQuoteValueUnsafe(BlockQuoteStyle.Default); });
			else
				toolbar.SetSelectionMultiValues(() => { toolbar.ResetQuoteValueUnsafe(); });
		}

		/// <summary>
		/// Returns without applying while another update is in progress. It returns keyboard focus
		/// to the editor so typing continues after a toolbar click.
		/// </summary>
		private void SetSelectionValue(DependencyProperty property, object value)
		{
			if (_isUpdating) return;

			_isUpdating = true;
			_editor.Selection.ApplyPropertyValue(property, value);
			_editor.Focus();
			_isUpdating = false;
		}

		/// <summary>
		/// The "Unsafe" helpers have no guard of their own and are always passed through here. This
		/// ensures their property writes are grouped by RunMultiChange and ignored during syncing.
		/// </summary>
		private void SetSelectionMultiValues(Action changes)
		{
			if (_isUpdating) return;

			_isUpdating = true;
			_editor.RunMultiChange(changes);
			_editor.Focus();
			_isUpdating = false;
		}

		private void RunSelectionCommand(RoutedUICommand command)
		{
			if (_isUpdating) return;

			_isUpdating = true;
			// The command is executed with the editor as target. It is silently skipped when the
			// editor reports it cannot run, for example when the editor is read-only.
			if (command.CanExecute(null, _editor))
			{
				command.Execute(null, _editor);
				_editor.Focus();
			}

			_isUpdating = false;
		}

		private void SetStyleValueUnsafe(RichTextHeadingStyle style)
		{
			// Quote formatting is removed first, so a heading and a quote never share the
			// paragraph's border brush. ClearAllProperties then also strips inline formatting such
			// as bold and colours from the selection.
			ResetQuoteValueUnsafe();
			_editor.Selection.ClearAllProperties();
			if (!Equals(style, RichTextHeadingStyle.Normal))
				_editor.Selection.ApplyPropertyValue(Block.BorderBrushProperty, style.BorderBrush);
			else
				_editor.Selection.ApplyPropertyValue(Block.BorderBrushProperty, null);

			// Font size is set on each whole paragraph rather than on the range, which is what
			// UpdateState reads back through GetValueInParagraph.
			_editor.Selection.GetParagraphsInRange().ForEach(x => { x.FontSize = style.FontSize; });
		}

		private void SetBlockQuoteValueUnsafe(BlockQuoteStyle style)
		{
			// The heading marker and size are removed first, because the quote reuses the border
			// brush that UpdateState reads for headings.
			ResetStyleUnsafe();
			_editor.Selection.ApplyPropertyValue(Block.MarginProperty, style.Margin);
			_editor.Selection.ApplyPropertyValue(Block.PaddingProperty, style.Padding);
			_editor.Selection.ApplyPropertyValue(Block.BorderThicknessProperty, style.BorderThickness);
			_editor.Selection.ApplyPropertyValue(Block.BorderBrushProperty, style.BorderColor);
		}

		private void ResetStyleUnsafe()
		{
			_editor.Selection.ApplyPropertyValue(Block.BorderBrushProperty, null);
			_editor.Selection.GetParagraphsInRange()
				.ForEach(x => { x.FontSize = RichTextHeadingStyle.Normal.FontSize; });
		}

		private void ResetQuoteValueUnsafe()
		{
			// Paragraph size is reset as well, so turning a quote off also removes any heading
			// size.
			_editor.Selection.GetParagraphsInRange()
				.ForEach(x => { x.FontSize = RichTextHeadingStyle.Normal.FontSize; });

			_editor.Selection.ApplyPropertyValue(Block.MarginProperty, new Thickness(0, 0, 0, 0));
			_editor.Selection.ApplyPropertyValue(Block.PaddingProperty, new Thickness(0, 0, 0, 0));
			_editor.Selection.ApplyPropertyValue(Block.BorderThicknessProperty, new Thickness(0, 0, 0, 0));
			_editor.Selection.ApplyPropertyValue(Block.BorderBrushProperty, null);
		}

		private void ClearFormattingUnsafe()
		{
			_editor.Selection.ClearAllProperties();
		}

		public void SetForegroundUnsafe(string foreground)
		{
			// An unknown key leaves the selection untouched. A found brush clears any highlight
			// before setting the text colour.
			if (!ResourceHelper.TryFindResourceValue(foreground, out Brush foregroundBrush)) return;

			_editor.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Transparent);
			_editor.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, null);
			_editor.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, foregroundBrush);
		}

		public void SetBackgroundUnsafe(string background)
		{
			if (background != null)
			{
				if (ResourceHelper.TryFindResourceValue(background, out Brush backgroundBrush))
				{
					// The text colour is chosen from the background's resource key so that it
					// matches the highlight.
					var fg = RichTextBrushHelper.GetForegroundBrushForBackground(background);
					_editor.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, fg);
					_editor.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, backgroundBrush);
				}
			}
			else
			{
				// A null key restores the toolbar's own Foreground as the text colour and clears
				// the highlight.
				_editor.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Foreground);
				_editor.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Transparent);
				_editor.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, null);
			}
		}

		public void ShowHyperlink()
		{
			// The hyperlink editor receives the current selection. It calls ApplyHyperlink back
			// when the user confirms.
			var hyperlinkEditor = new RichTextHyperlinkEditor(_editor.Selection, ApplyHyperlink);

			var flyout = new FlyoutControl
			{
				Header = Properties.Resources.Infrastructure_Hyperlink,
				Content = hyperlinkEditor,
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Center,
			};

			// The flyout anchors to the templated HyperlinkBtn element and falls back to the
			// toolbar itself when the template has none.
			var fe = Template.FindName("HyperlinkBtn", this) as FrameworkElement ?? this;
			FlyoutPanel.Default?.Open(this, fe, flyout);

			// Closes the toolbar's overflow popup, which may be where the hyperlink button was
			// clicked.
			CloseOverflow();
		}

		private void ApplyHyperlink(RichTextHyperlinkEditor hyperlinkEditor)
		{
			SetSelectionMultiValues(() => ApplyHyperlinkUnsafe(hyperlinkEditor));
		}

		private void ApplyHyperlinkUnsafe(RichTextHyperlinkEditor hyperlinkEditor)
		{
			if (hyperlinkEditor == null) return;
			hyperlinkEditor.ApplyToHyperlink();
			// The flyout stays open while the URI has an error, so the user can correct it.
			if (!hyperlinkEditor.HasUriError) FlyoutPanel.Default.Close();
			if (hyperlinkEditor.Hyperlink == null) return;

			// Selects the whole hyperlink, so the toolbar state then reflects the link element.
			_editor.Selection.Select(hyperlinkEditor.Hyperlink.ElementStart, hyperlinkEditor.Hyperlink.ElementEnd);
		}

		private bool CanRedo() => _editor is {CanRedo: true};

		private void Redo()
		{
			if (CanRedo()) _editor.Redo();
		}

		private bool CanUndo() => _editor is {CanUndo: true};

		public void Undo()
		{
			if (CanUndo()) _editor.Undo();
		}

		private void CloseOverflow()
		{
			// PART_Toolbar is looked up in the applied template. If it is absent, nothing is
			// closed.
			var toolBar = Template.FindName("PART_Toolbar", this) as ToolBar;
			if (toolBar != null) toolBar.IsOverflowOpen = false;
		}
	}
}

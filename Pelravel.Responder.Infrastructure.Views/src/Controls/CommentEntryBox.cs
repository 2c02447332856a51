/*
 * A text box for entering comments: plain Enter runs EnterPressedCommand, Shift+Enter inserts a
 * line break, and the template's high-priority toggle is hooked to PriorityOnClick when the
 * template is applied. IsHighPriority binds two-way by default, so changes made on the control
 * reach its bound source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public partial class CommentEntryBox : TextBox
{
    public static readonly DependencyProperty EnterPressedCommandProperty =
        DependencyProperty.Register(nameof(EnterPressedCommand),
                                    typeof(ICommand),
                                    typeof(CommentEntryBox));

    public static readonly DependencyProperty IsHighPriorityProperty =
        DependencyProperty.Register(nameof(IsHighPriority),
                                    typeof(bool),
                                    typeof(CommentEntryBox),
                                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty IsNewProperty =
        DependencyProperty.Register(nameof(IsNew),
                                    typeof(bool),
                                    typeof(CommentEntryBox),
                                    new PropertyMetadata(false));

    public static readonly DependencyProperty ToggleStyleProperty =
        DependencyProperty.Register(nameof(ToggleStyle),
                                    typeof(Style),
                                    typeof(CommentEntryBox),
                                    new PropertyMetadata(null));

    public ICommand EnterPressedCommand
    {
        get => (ICommand)GetValue(EnterPressedCommandProperty);
        set => SetValue(EnterPressedCommandProperty, value);
    }

    public bool IsHighPriority
    {
        get => (bool)GetValue(IsHighPriorityProperty);
        set => SetValue(IsHighPriorityProperty, value);
    }

    public bool IsNew
    {
        get => (bool)GetValue(IsNewProperty);
        set => SetValue(IsNewProperty, value);
    }

    public Style ToggleStyle
    {
        get => (Style)GetValue(ToggleStyleProperty);
        set => SetValue(ToggleStyleProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The toggle is optional; a template without a ToggleButton named PART_HighPriorityToggle
        // simply gets no click handler.
        if (Template.FindName("PART_HighPriorityToggle", this) is ToggleButton priorityToggle)
            priorityToggle.Click += PriorityOnClick;
    }

    /// <summary>
    /// The toggle's IsChecked follows IsHighPriority through the template; the click only hands
    /// focus back to the text, so typing goes on after the toggle.
    /// </summary>
    private void PriorityOnClick(object sender, RoutedEventArgs e)
    {
        Focus();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Shift+Enter is checked first, so it never reaches the command; in a read-only box it
        // falls through to the Enter branch instead.
        if (e.Key == Key.Enter && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && !IsReadOnly)
        {
            var index = CaretIndex;
            Text = Text.Insert(index, "\n");
            // Assigning Text moves the caret, so it is set one past the insertion point: caret 3
            // in "abcdef" gives "abc\ndef" with the caret at 4.
            CaretIndex = ++index;
            e.Handled = true;
        }
        else if (e.Key == Key.Enter && EnterPressedCommand is not null)
        {
            if (EnterPressedCommand.CanExecute(null))
                EnterPressedCommand.Execute(null!);
            // Enter is marked handled whenever a command is bound, even if CanExecute returns
            // false.
            e.Handled = true;
        }

        base.OnPreviewKeyDown(e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        // When the text becomes empty, for example when the bound text is cleared, focus returns
        // to the box.
        if (string.IsNullOrEmpty(Text))
            Focus();
    }
}

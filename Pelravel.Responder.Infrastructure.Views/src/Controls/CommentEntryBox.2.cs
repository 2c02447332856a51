/*
 * A comment-entry text box that adds Enter-key handling and a high-priority toggle taken from its
 * template. Ctrl+Enter inserts a line break at the caret, while Enter alone runs
 * EnterPressedCommand. The template's toggle is hooked up each time a template is applied, and
 * clearing the text puts focus back in the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public partial class CommentEntryBox : TextBox
{
    public static readonly DependencyProperty EnterPressedCommandProperty =
        DependencyProperty.Register("EnterPressedCommand", typeof (ICommand), typeof (CommentEntryBox), new PropertyMetadata(null));
        
    /// <summary>
    /// Binds two-way by default, so a binding on this property written in markup pushes changes
    /// back to its source without Mode=TwoWay.
    /// </summary>
    public static readonly DependencyProperty IsHighPriorityProperty =
        DependencyProperty.Register("IsHighPriority", typeof (bool), typeof (CommentEntryBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty IsNewProperty =
        DependencyProperty.Register("IsNew", typeof (bool), typeof (CommentEntryBox), new PropertyMetadata(default(bool)));

    public static readonly DependencyProperty ToggleStyleProperty =
        DependencyProperty.Register("ToggleStyle", typeof (Style), typeof (CommentEntryBox), new PropertyMetadata(default(Style)));
            
    public ICommand EnterPressedCommand
    {
        get => (ICommand) GetValue(EnterPressedCommandProperty);
        set => SetValue(EnterPressedCommandProperty, value);
    }

    /// <summary>
    /// Included for markup
    /// </summary>
    public bool IsHighPriority
    {
        get => (bool) GetValue(IsHighPriorityProperty);
        set => SetValue(IsHighPriorityProperty, value);
    }

    public bool IsNew
    {
        get => (bool)GetValue(IsNewProperty);
        set => SetValue(IsNewProperty, value);
    }

    public Style ToggleStyle
    {
        get => (Style) GetValue(ToggleStyleProperty);
        set => SetValue(ToggleStyleProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
            
        // The toggle part is optional: if the template has no element by that name, or it is not a
        // ToggleButton, nothing is hooked.
        if (Template.FindName("PART_HighPriorityToggle", this) is System.Windows.Controls.Primitives.ToggleButton toggle)
        {
            toggle.Click += PriorityOnClick;
        }
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Checked before the plain Enter case so Ctrl+Enter never runs the command; modifiers must
        // be exactly Control, so Ctrl+Shift+Enter falls through to the command branch.
        if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.Control && IsReadOnly == false)
        {
            // Assigning Text replaces the whole string, which can move the caret, so the index is
            // saved first and set again afterward.
            int index = CaretIndex;
            Text = Text.Insert(index, Environment.NewLine);
            CaretIndex = index += 1;
            e.Handled = true;
        }
        else if (e.Key == Key.Enter && EnterPressedCommand != null)
        {
            if (EnterPressedCommand.CanExecute(null))
            {
                EnterPressedCommand.Execute(null);
            }
            // Marked handled even when CanExecute is false, so a bound command always takes plain
            // Enter away from the text box.
            e.Handled = true;
        }

        // Base runs for every key, including ones handled above, and then sees e.Handled already
        // set.
        base.OnPreviewKeyDown(e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        //when text is cleared, focus
        base.OnTextChanged(e);
        // Runs after the base call, so TextChanged subscribers have already been notified before
        // focus moves; IsNullOrEmpty also covers a null Text.
        if (string.IsNullOrEmpty(Text))
        {
            Focus();
        }
    }
}

/*
 * Holds the values of a book-on state control as dependency properties for its default style to
 * bind: a title, a booked-off title, busy and can-book-on flags and the book-on command. No code
 * here reads or combines them, so all behaviour comes from the template.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public class CadStateTransitionControl : ContentControl
{
    /// <summary>
    /// The titles default to an empty string, the flags to false and the command to null, so an
    /// unbound control has empty text and no command to run.
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title),
        typeof(string),
        typeof(CadStateTransitionControl),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty BookedOffTitleProperty = DependencyProperty.Register(
        nameof(BookedOffTitle),
        typeof(string),
        typeof(CadStateTransitionControl),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
        nameof(IsBusy),
        typeof(bool),
        typeof(CadStateTransitionControl),
        new PropertyMetadata(false));

    public static readonly DependencyProperty CanBookOnProperty = DependencyProperty.Register(
        nameof(CanBookOn),
        typeof(bool),
        typeof(CadStateTransitionControl),
        new PropertyMetadata(false));

    public static readonly DependencyProperty BookOnCommandProperty = DependencyProperty.Register(
        nameof(BookOnCommand),
        typeof(ICommand),
        typeof(CadStateTransitionControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Overriding the default style key makes WPF look up the style keyed by this type in the theme
    /// resources instead of the ContentControl style; without a matching style the control has no
    /// template of its own.
    /// </summary>
    static CadStateTransitionControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CadStateTransitionControl), new FrameworkPropertyMetadata(typeof(CadStateTransitionControl)));
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string BookedOffTitle
    {
        get => (string)GetValue(BookedOffTitleProperty);
        set => SetValue(BookedOffTitleProperty, value);
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public bool CanBookOn
    {
        get => (bool)GetValue(CanBookOnProperty);
        set => SetValue(CanBookOnProperty, value);
    }

    public ICommand BookOnCommand
    {
        get => (ICommand)GetValue(BookOnCommandProperty);
        set => SetValue(BookOnCommandProperty, value);
    }
}

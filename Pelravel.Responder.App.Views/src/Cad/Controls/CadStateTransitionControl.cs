/*
 * Bundles the text, flags and command that a book-on view binds to, with no behaviour of its own.
 * What is shown, and when the command can run, are decided by the control's style and by the bound
 * command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadStateTransitionControl : ContentControl
{
    /// <summary>
    /// Overrides the default style key so WPF looks up a theme style keyed by this type instead of
    /// using the ContentControl style.
    /// </summary>
    static CadStateTransitionControl()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CadStateTransitionControl),
            new FrameworkPropertyMetadata(typeof(CadStateTransitionControl)));
    }

    /// <summary>
    /// Both titles default to an empty string rather than null, so template text bindings never
    /// receive null unless a caller sets it.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(
            nameof(Title),
            typeof(string),
            typeof(CadStateTransitionControl),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty BookedOffTitleProperty =
        DependencyProperty.Register(
            nameof(BookedOffTitle),
            typeof(string),
            typeof(CadStateTransitionControl),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// IsBusy and CanBookOn both default to false, so until they are bound the control reports
    /// neither busy nor able to book on.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.Register(
            nameof(IsBusy),
            typeof(bool),
            typeof(CadStateTransitionControl),
            new PropertyMetadata(false));

    public static readonly DependencyProperty CanBookOnProperty =
        DependencyProperty.Register(
            nameof(CanBookOn),
            typeof(bool),
            typeof(CadStateTransitionControl),
            new PropertyMetadata(false));

    /// <summary>
    /// There is no command by default, and the property accepts null.
    /// </summary>
    public static readonly DependencyProperty BookOnCommandProperty =
        DependencyProperty.Register(
            nameof(BookOnCommand),
            typeof(ICommand),
            typeof(CadStateTransitionControl),
            new PropertyMetadata(null));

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

    public ICommand? BookOnCommand
    {
        get => (ICommand?)GetValue(BookOnCommandProperty);
        set => SetValue(BookOnCommandProperty, value);
    }
}

/*
 * A read-only, wrapping text box whose Enter key runs Command when the command allows it and
 * IsEditable is true; focusing the box selects all its text.
 */
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
  public class FormAddressField : ResponderTextBox
  {
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof(Command), typeof(ICommand), typeof(FormAddressField), new PropertyMetadata(null));

    public ICommand Command
    {
      get => (ICommand)GetValue(CommandProperty);
      set => SetValue(CommandProperty, value);
    }

    public static readonly DependencyProperty ClearCommandProperty = DependencyProperty.Register(
        nameof(ClearCommand), typeof(ICommand), typeof(FormAddressField), new PropertyMetadata(null));

    public ICommand ClearCommand
    {
      get => (ICommand)GetValue(ClearCommandProperty);
      set => SetValue(ClearCommandProperty, value);
    }

    public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
        nameof(IsEditable), typeof(bool), typeof(FormAddressField), new PropertyMetadata(true));

    public bool IsEditable
    {
      get => (bool)GetValue(IsEditableProperty);
      set => SetValue(IsEditableProperty, value);
    }

    static FormAddressField()
    {
      DefaultStyleKeyProperty.OverrideMetadata(
          typeof(FormAddressField),
          new FrameworkPropertyMetadata(typeof(FormAddressField)));
    }

    public FormAddressField()
    {
      IsReadOnly = true;
      TextWrapping = TextWrapping.Wrap;
    }

    protected override void OnGotFocus(RoutedEventArgs e)
    {
      base.OnGotFocus(e);
      SelectAll();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      // Enter is marked handled whether or not the command runs, so nothing after this sees it.
      if (e.Key == Key.Enter)
      {
        ExecuteCommand();
        e.Handled = true;
      }
      base.OnPreviewKeyDown(e);
    }

    private void ExecuteCommand()
    {
      // A null Command, CanExecute returning false or IsEditable being false each skip execution;
      // the command always receives a null parameter.
      if (Command?.CanExecute(null) == true && IsEditable)
      {
        Command.Execute(null);
      }
    }
  }
}

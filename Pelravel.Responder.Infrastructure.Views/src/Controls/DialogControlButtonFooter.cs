/*
 * Turns dialog button items into styled Button containers for a dialog footer, and gives the
 * hosting dialog helpers for focus and cancel. An item that is already a Button is used as is. A
 * MessageDialogButton item gets a new Button with one-way bindings to its Content, Command and
 * IsDefault, a style chosen from its MessageButtonStyle, and its Id as the automation id.
 * SetInitialFocus works only after containers exist. HasExecutableCancelButton and Cancel read
 * ItemsSource, so items added straight to Items are ignored by them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DialogControlButtonFooter : ItemsControl
{
    /// <summary>
    /// These are resource keys found with TryFindResource from this control upward; a missing
    /// resource leaves the button's Style null.
    /// </summary>
    public const string DialogControlPrimaryButton = nameof(DialogControlPrimaryButton);
    public const string DialogControlSecondaryButton = nameof(DialogControlSecondaryButton);
    public const string DialogControlActionButton = nameof(DialogControlActionButton);

    static DialogControlButtonFooter()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(DialogControlButtonFooter),
            new FrameworkPropertyMetadata(typeof(DialogControlButtonFooter))
        );
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is Button;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new Button();
    }

    protected override void PrepareContainerForItemOverride(DependencyObject element, object? item)
    {
        var button = (Button)element;

        if (item is MessageDialogButton messageDialogButton)
        {
            button.Style = FindButtonsStyle(messageDialogButton.Style);
            button.SetBinding(Button.ContentProperty, new Binding(nameof(MessageDialogButton.Content))
            {
                Mode = BindingMode.OneWay
            });
            button.SetBinding(Button.CommandProperty, new Binding(nameof(MessageDialogButton.Command))
            {
                Mode = BindingMode.OneWay
            });
            button.SetBinding(Button.IsDefaultProperty, new Binding(nameof(MessageDialogButton.IsDefault))
            {
                Mode = BindingMode.OneWay
            });
            AutomationProperties.SetAutomationId(button, messageDialogButton.Id);
        }

        base.PrepareContainerForItemOverride(element, item);
    }

    private Style? FindButtonsStyle(MessageButtonStyle messageButtonStyle)
    {
        // Any MessageButtonStyle value other than these three throws instead of falling back to a
        // default style.
        return messageButtonStyle switch
        {
            MessageButtonStyle.Primary => TryFindResource(DialogControlPrimaryButton) as Style,
            MessageButtonStyle.Secondary => TryFindResource(DialogControlSecondaryButton) as Style,
            MessageButtonStyle.Action => TryFindResource(DialogControlActionButton) as Style,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    public void SetInitialFocus()
    {
        var messageDialogButtons = Items.OfType<MessageDialogButton>().ToList();
        // The default button wins; if none is marked default, the last one in item order gets
        // focus, and an empty list leaves focus unchanged.
        var focusableButton =
            messageDialogButtons.FirstOrDefault(x => x.IsDefault)
            ?? messageDialogButtons.LastOrDefault();

        if (focusableButton is not null)
        {
            // ContainerFromItem gives null before the containers are generated, and then nothing
            // is focused.
            var source = ItemContainerGenerator.ContainerFromItem(focusableButton);
            if (source is FrameworkElement element)
            {
                FocusExtensions.DispatchSetMainFocusElement(element);
            }
        }
    }

    public bool HasExecutableCancelButton()
    {
        if (ItemsSource is null)
        {
            return false;
        }

        return ItemsSource.OfType<MessageDialogButton>().Any(IsExecutableCancelButton);
    }

    public void Cancel()
    {
        if (ItemsSource is null)
        {
            return;
        }

        // Only the first cancel button whose command can run now is executed; if none qualifies,
        // nothing happens.
        var messageDialogButton = ItemsSource.OfType<MessageDialogButton>().FirstOrDefault(IsExecutableCancelButton);
        messageDialogButton?.Command.Execute(null);
    }

    /// <summary>
    /// HasExecutableCancelButton and Cancel share this rule, so Cancel executes the button that
    /// HasExecutableCancelButton counted, and the null check also guards the Execute call.
    /// </summary>
    private static bool IsExecutableCancelButton(MessageDialogButton b)
    {
        return b.IsCancel
               && b.Command is not null
               && b.Command.CanExecute(null);
    }
}

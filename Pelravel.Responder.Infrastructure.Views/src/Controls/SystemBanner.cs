/*
 * Shows a notice whose look follows IsOpen through the template's visual states Open and Closed.
 * IsOpen binds two-way by default, so a close made inside the banner flows back to the bound
 * source. On load, a banner with no CloseCommand gets one that sets IsOpen to false. Applying the
 * template snaps to the current state without transitions; later IsOpen changes use transitions.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class SystemBanner : ContentControl
{
    public static readonly DependencyProperty IconSourceProperty =
    DependencyProperty.Register(
        "IconSource", typeof(Uri), typeof(SystemBanner), new PropertyMetadata((object?)null));
    public Uri IconSource
    {
        get { return (Uri)GetValue(IconSourceProperty); }
        set { SetValue(IconSourceProperty, value); }
    }

    public static readonly DependencyProperty ButtonContentProperty =
        DependencyProperty.Register(
        "ButtonContent", typeof(object), typeof(SystemBanner), new PropertyMetadata((object?)null));
    public object ButtonContent
    {
        get { return GetValue(ButtonContentProperty); }
        set { SetValue(ButtonContentProperty, value); }
    }

    public static readonly DependencyProperty ButtonContentTemplateProperty =
    DependencyProperty.Register("ButtonContentTemplate", typeof(DataTemplate), typeof(SystemBanner), new PropertyMetadata((object?)null));
    public DataTemplate ButtonContentTemplate
    {
        get { return (DataTemplate)GetValue(ButtonContentTemplateProperty); }
        set { SetValue(ButtonContentTemplateProperty, value); }
    }
    /// <summary>
    /// Every change, including the false written by the default close command, runs OnIsOpenChanged
    /// and moves the visual state.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(SystemBanner),
            new FrameworkPropertyMetadata(
                false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged), null);
    public bool IsOpen
    {
        get { return (bool)GetValue(IsOpenProperty); }
        set { SetValue(IsOpenProperty, value); }
    }

    public static readonly DependencyProperty CloseCommandProperty =
        DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(SystemBanner), new PropertyMetadata((object?)null));
    public ICommand CloseCommand
    {
        get { return (ICommand)GetValue(CloseCommandProperty); }
        set { SetValue(CloseCommandProperty, value); }
    }

    /// <summary>
    /// A Visibility value for the template to use; Collapsed unless set.
    /// </summary>
    public static readonly DependencyProperty CloseVisibleProperty =
    DependencyProperty.Register("CloseVisible", typeof(Visibility), typeof(SystemBanner), new PropertyMetadata(Visibility.Collapsed));
    public Visibility CloseVisible
    {
        get { return (Visibility)GetValue(CloseVisibleProperty); }
        set { SetValue(CloseVisibleProperty, value); }
    }

    static SystemBanner()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SystemBanner), new FrameworkPropertyMetadata(typeof(SystemBanner)));
    }

    public SystemBanner()
    {
        // The handler stays attached, but only its first run finds CloseCommand null, so later
        // loads change nothing.
        this.Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Without transitions, a banner that starts open or closed appears in that state at once,
        // and any IsOpen change made before the template existed is caught up here.
        UpdateOpenClosedState(useTransitions: false);
    }

    void OnLoaded(object sender, RoutedEventArgs e)
    {
        //
        // If the user has not specified a CloseCommand then supply a default one.
        //
        if (CloseCommand == null)
        {
            ICommand command;
            CloseCommand = command = new ActionCommand(
            delegate ()
            {
                // With the default two-way binding, this also writes false back to the bound
                // source.
                IsOpen = false;
            });
        }
    }


    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is SystemBanner banner)
            banner.UpdateOpenClosedState();
    }

    void UpdateOpenClosedState(bool useTransitions = true)
    {
        // State names must match the template's visual states; if the template lacks them, nothing
        // changes.
        VisualStateManager.GoToState(this, IsOpen ? "Open" : "Closed", useTransitions);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new FrameworkElementAutomationPeer(this);
    }
}

/*
 * Implements a content control that shows a banner with an icon, an optional button and a close
 * action, and that moves between "Open" and "Closed" visual states as IsOpen changes. The state is
 * first applied without animation when the template is applied, and with transitions on every
 * later change. On Loaded, the control supplies a default CloseCommand that clears IsOpen, unless
 * one was already set.
 */
using Microsoft.Xaml.Behaviors.Core;

using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class SystemBanner : ContentControl
{
    public Uri IconSource
    {
        get => (Uri)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    /// <summary>
    /// All properties here are registered with nameof, so the name given at registration always
    /// matches the CLR wrapper that XAML binds through.
    /// </summary>
    public static readonly DependencyProperty IconSourceProperty =
        DependencyProperty.Register(nameof(IconSource), typeof(Uri), typeof(SystemBanner),
            new PropertyMetadata(null));

    public object ButtonContent
    {
        get => GetValue(ButtonContentProperty);
        set => SetValue(ButtonContentProperty, value);
    }

    public static readonly DependencyProperty ButtonContentProperty =
        DependencyProperty.Register(nameof(ButtonContent), typeof(object), typeof(SystemBanner),
            new PropertyMetadata(null));

    public DataTemplate ButtonContentTemplate
    {
        get => (DataTemplate)GetValue(ButtonContentTemplateProperty);
        set => SetValue(ButtonContentTemplateProperty, value);
    }

    public static readonly DependencyProperty ButtonContentTemplateProperty =
        DependencyProperty.Register(nameof(ButtonContentTemplate), typeof(DataTemplate), typeof(SystemBanner),
            new PropertyMetadata(null));

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    /// <summary>
    /// IsOpen binds two-way by default, so closing the banner from inside writes false back to a
    /// bound view model. Every change runs OnIsOpenChanged.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(SystemBanner),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

    public ICommand CloseCommand
    {
        get => (ICommand)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    public static readonly DependencyProperty CloseCommandProperty =
        DependencyProperty.Register(nameof(CloseCommand), typeof(ICommand), typeof(SystemBanner), new PropertyMetadata(null));

    public Visibility CloseVisible
    {
        get => (Visibility)GetValue(CloseVisibleProperty);
        set => SetValue(CloseVisibleProperty, value);
    }

    /// <summary>
    /// The close affordance starts collapsed and must be made visible explicitly.
    /// </summary>
    public static readonly DependencyProperty CloseVisibleProperty =
        DependencyProperty.Register(nameof(CloseVisible), typeof(Visibility), typeof(SystemBanner), new PropertyMetadata(Visibility.Collapsed));

    static SystemBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(  typeof(SystemBanner),  new FrameworkPropertyMetadata(typeof(SystemBanner)));
    }

    /// <summary>
    /// Attaches the handler from the constructor so that each instance gets its Loaded handling.
    /// </summary>
    public SystemBanner()
    {
        Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The template's visual-state groups exist only after OnApplyTemplate, so this is the
        // first point where GoToState can find "Open" or "Closed".
        UpdateOpenClosedState(useTransitions: false); //No transitions when control inits
    }

    void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire more than once, for example after re-parenting. The null check keeps a
        // command set by the caller, or by an earlier Loaded, from being replaced.
        if (CloseCommand == null)
        {
            ActionCommand command = new ActionCommand(() => IsOpen = false);

            CloseCommand = command;
        }
    }

    /// <summary>
    /// Returns a plain FrameworkElementAutomationPeer for this control, rather than the peer that
    /// ContentControl would otherwise create.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() =>
        new FrameworkElementAutomationPeer(this);

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The type check keeps the shared static callback from acting on any other
        // DependencyObject.
        if (d is SystemBanner button)
        {
            button.UpdateOpenClosedState(useTransitions: true);
        }
    }

    /// <summary>
    /// The state names must match the VisualState names in the control's template. If they differ,
    /// GoToState changes nothing.
    /// </summary>
    void UpdateOpenClosedState(bool useTransitions = true) =>
        VisualStateManager.GoToState(this, IsOpen ? "Open" : "Closed", useTransitions);

}

/*
 * Shows a placeholder for an empty view: an icon from an SVG URI, a title, a subtitle and two icon
 * brushes. These are dependency properties, so the default style found through this type's key can
 * bind to them, and the template decides how they are drawn. As a ContentControl it can also host
 * extra content. All five properties default to null, and the getters cast without checks, so they
 * return null until set.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class EmptyStateControl : ContentControl
{
    public static readonly DependencyProperty SvgSourceProperty =
        DependencyProperty.Register(nameof(SvgSource), typeof(Uri), typeof(EmptyStateControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(EmptyStateControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SubTitleProperty =
        DependencyProperty.Register(nameof(SubTitle), typeof(string), typeof(EmptyStateControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Both brush properties are typed as SolidColorBrush, so gradient or image brushes cannot be
    /// assigned.
    /// </summary>
    public static readonly DependencyProperty IconEllipseFillProperty =
        DependencyProperty.Register(nameof(IconEllipseFill), typeof(SolidColorBrush), typeof(EmptyStateControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IconFillProperty =
        DependencyProperty.Register(nameof(IconFill), typeof(SolidColorBrush), typeof(EmptyStateControl),
            new PropertyMetadata(null));

    public Uri SvgSource
    {
        get => (Uri)GetValue(SvgSourceProperty);
        set => SetValue(SvgSourceProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string SubTitle
    {
        get => (string)GetValue(SubTitleProperty);
        set => SetValue(SubTitleProperty, value);
    }

    public SolidColorBrush IconEllipseFill
    {
        get => (SolidColorBrush)GetValue(IconEllipseFillProperty);
        set => SetValue(IconEllipseFillProperty, value);
    }

    public SolidColorBrush IconFill
    {
        get => (SolidColorBrush)GetValue(IconFillProperty);
        set => SetValue(IconFillProperty, value);
    }

    /// <summary>
    /// Overriding DefaultStyleKey makes WPF look up the style keyed by this type instead of the
    /// ContentControl style.
    /// </summary>
    static EmptyStateControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(EmptyStateControl),
            new FrameworkPropertyMetadata(typeof(EmptyStateControl)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new FrameworkElementAutomationPeer(this);
    }
}

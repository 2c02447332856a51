using System.Windows;
using System;
using System.Collections;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Control for handling the message dialog buttons
/// </summary>
public class MessageDialogControl : DialogControl
{
    /// <summary>
    /// Identifies the <see cref="HeaderPadding"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.Register(
        "HeaderPadding", typeof(Thickness), typeof(MessageDialogControl), new PropertyMetadata(default(Thickness)));
    
    /// <summary>
    /// Gets or sets the header padding value
    /// </summary>
    public Thickness HeaderPadding
    {
        get => (Thickness)GetValue(HeaderPaddingProperty);
        set => SetValue(HeaderPaddingProperty, value);
    }
    
    /// <summary>
    /// Identifies the <see cref="FooterPadding"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FooterPaddingProperty = DependencyProperty.Register(
        "FooterPadding", typeof(Thickness), typeof(MessageDialogControl), new PropertyMetadata(default(Thickness)));
    
    /// <summary>
    /// Gets or sets the footer padding value
    /// </summary>
    public Thickness FooterPadding
    {
        get => (Thickness)GetValue(FooterPaddingProperty);
        set => SetValue(FooterPaddingProperty, value);
    }
    
    /// <summary>
    /// Identifies the <see cref="IconSource"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
        "IconSource", typeof(Uri), typeof(MessageDialogControl));

    /// <summary>
    /// Gets or sets the provided icon source
    /// </summary>
    public Uri IconSource
    {
        get => (Uri)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }
    
    /// <summary>
    /// Identifies the <see cref="Buttons"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonsProperty =
        DependencyProperty.Register("Buttons", typeof(IEnumerable), typeof(MessageDialogControl));
    
    /// <summary>
    /// Gets or sets the collection of buttons
    /// </summary>
    public IEnumerable Buttons
    {
        get => (IEnumerable)GetValue(ButtonsProperty);
        set => SetValue(ButtonsProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="FooterVisible"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FooterVisibleProperty = DependencyProperty.Register("FooterVisible",
        typeof(Visibility), typeof(MessageDialogControl), new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Gets or sets the FooterVisible value
    /// </summary>
    public Visibility FooterVisible
    {
        get => (Visibility)GetValue(FooterVisibleProperty);
        set => SetValue(FooterVisibleProperty, value);
    }

    /// <summary>
    /// Initializes all the dependency properties in the custom control.
    /// </summary>
    /// <remarks>
    /// Initializes all the dependency properties unique to the control
    /// </remarks>
    static MessageDialogControl()
    {
        // MessageDialog overrides the default style of DialogControl
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(MessageDialogControl),
            new FrameworkPropertyMetadata(typeof(MessageDialogControl)));
    }

    /// <summary>
    /// Runs the cancel button of the first visible, enabled message dialog under the element whose
    /// footer has a cancel button that can run now.
    /// </summary>
    public static void ExecuteVisibleCancelCommand(FrameworkElement relativeElement)
    {
        var footer = relativeElement.FindVisualChildren<MessageDialogControl>()
            .Where(x => x.IsVisible && x.IsEnabled)
            .SelectMany(x => x.FindVisualChildren<DialogControlButtonFooter>())
            .FirstOrDefault(x => x.HasExecutableCancelButton());
        footer?.Cancel();
    }
}

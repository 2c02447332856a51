/*
 * Declares attached properties that carry an SVG source, its size, an arrow visibility and a busy
 * flag for buttons or any other UIElement. None of them has a change callback, so setting one only
 * stores the value for a style or template to read.
 */
using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ButtonExtensions
{
  /// <summary>
  /// Defaults to null, which is what Get returns when no source is set.
  /// </summary>
  public static readonly DependencyProperty SvgSourceProperty = DependencyProperty.RegisterAttached("SvgSource", typeof(Uri), typeof(ButtonExtensions), new FrameworkPropertyMetadata(null));

  public static void SetSvgSource(UIElement element, Uri value)
    => element.SetValue(SvgSourceProperty, value);

  public static Uri GetSvgSource(UIElement element)
    => (Uri)element.GetValue(SvgSourceProperty);

  /// <summary>
  /// Defaults to 24 on any element that does not set it.
  /// </summary>
  public static readonly DependencyProperty SvgSizeProperty = DependencyProperty.RegisterAttached("SvgSize", typeof(double), typeof(ButtonExtensions), new FrameworkPropertyMetadata(24d));

  public static void SetSvgSize(UIElement element, double value)
    => element.SetValue(SvgSizeProperty, value);

  public static double GetSvgSize(UIElement element)
    => (double)element.GetValue(SvgSizeProperty);

  /// <summary>
  /// Defaults to Visible until an element sets another value.
  /// </summary>
  public static readonly DependencyProperty ArrowVisibilityProperty = DependencyProperty.RegisterAttached("ArrowVisibility", typeof(Visibility), typeof(ButtonExtensions), new FrameworkPropertyMetadata(Visibility.Visible));

  public static void SetArrowVisibility(UIElement element, Visibility value)
    => element.SetValue(ArrowVisibilityProperty, value);

  public static Visibility GetArrowVisibility(UIElement element)
    => (Visibility)element.GetValue(ArrowVisibilityProperty);

  /// <summary>
  /// Defaults to false. Being a plain bool, it does not disable the element by itself.
  /// </summary>
  public static readonly DependencyProperty IsBusyProperty = DependencyProperty.RegisterAttached("IsBusy", typeof(bool), typeof(ButtonExtensions), new FrameworkPropertyMetadata(false));

  public static void SetIsBusy(UIElement element, bool value)
    => element.SetValue(IsBusyProperty, value);

  public static bool GetIsBusy(UIElement element)
    => (bool)element.GetValue(IsBusyProperty);
}

/*
 * Tracks whether an element is both loaded and visible, and reports each change to its DataContext
 * if that implements ITrackIsLoaded. Setting TrackIsLoadedInView to true hooks Loaded, Unloaded
 * and IsVisibleChanged. Each of those events recomputes IsLoadedInView, and that property's change
 * callback calls OnLoadedInView or OnUnloadedInView on the view model. The callback fires only
 * when the value really flips, so repeated events that give the same result send no notification.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;
public static class LoadedExtensions
{
    public static readonly DependencyProperty TrackIsLoadedInViewProperty = DependencyProperty.RegisterAttached("TrackIsLoadedInView", typeof(bool), typeof(LoadedExtensions), new FrameworkPropertyMetadata(false, OnTrackLoadedInViewChanged));
    /// <summary>
    /// Inherits: descendants that have no value of their own take this one. UpdateTracker still
    /// acts only on elements that have TrackIsLoadedInView set to true themselves.
    /// </summary>
    public static readonly DependencyProperty IsLoadedInViewProperty = DependencyProperty.RegisterAttached("IsLoadedInView", typeof(bool), typeof(LoadedExtensions), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, OnIsLoadedInViewChanged));

    public static void SetTrackIsLoadedInView(UIElement element, bool value)
    {
        element.SetValue(TrackIsLoadedInViewProperty, value);
    }

    public static bool GetTrackIsLoadedInView(UIElement element)
    {
        return (bool)element.GetValue(TrackIsLoadedInViewProperty);
    }

    public static void SetIsLoadedInView(UIElement element, bool value)
    {
        element.SetValue(IsLoadedInViewProperty, value);
    }

    public static bool GetIsLoadedInView(UIElement element)
    {
        return (bool)element.GetValue(IsLoadedInViewProperty);
    }

    private static void OnTrackLoadedInViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement fe)
        {
            // Removing before adding keeps each handler subscribed at most once, however often the
            // property is set.
            fe.Unloaded -= TrackedPropertyChanged;
            fe.Loaded -= TrackedPropertyChanged;
            fe.IsVisibleChanged -= TrackedPropertyChanged;

            if ((bool)e.NewValue)
            {
                fe.Unloaded += TrackedPropertyChanged;
                fe.Loaded += TrackedPropertyChanged;
                fe.IsVisibleChanged += TrackedPropertyChanged;
            }

            // Runs whether tracking is turned on or off. If an element is already loaded and
            // visible when tracking becomes true, the value becomes true at once and the view
            // model gets OnLoadedInView.
            UpdateIsLoaded(fe);
        }
    }

    /// <summary>
    /// There are two overloads because Loaded and Unloaded use the routed-event signature, while
    /// IsVisibleChanged uses the dependency-property-changed signature.
    /// </summary>
    private static void TrackedPropertyChanged(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            UpdateIsLoaded(fe);
        }
    }

    private static void TrackedPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            UpdateIsLoaded(fe);
        }
    }

    private static void UpdateIsLoaded(FrameworkElement fe)
    {
        // Both conditions must hold: for example, an element that is loaded but collapsed gives
        // false.
        SetIsLoadedInView(fe, fe.IsLoaded && fe.IsVisible);
    }

    private static void OnIsLoadedInViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        UpdateTracker(d as FrameworkElement);
    }

    private static void OnTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        UpdateTracker(d as FrameworkElement);
    }

    private static void UpdateTracker(FrameworkElement? element)
    {
        if (element != null && GetTrackIsLoadedInView(element))
        {
            // A DataContext that does not implement ITrackIsLoaded receives nothing. The
            // DataContext is read at the moment of the change.
            if (element.DataContext is ITrackIsLoaded tracker)
            {
                if (GetIsLoadedInView(element))
                {
                    tracker.OnLoadedInView();
                }
                else
                {
                    tracker.OnUnloadedInView();
                }
            }
        }
    }
}

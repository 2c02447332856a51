/*
 * Turns an element's loaded-and-visible state into calls on its view model. With
 * TrackIsLoadedInView on, Loaded, Unloaded and IsVisibleChanged recompute IsLoadedInView. Each
 * change of that value calls OnLoadedInView or OnUnloadedInView on a DataContext implementing
 * ITrackIsLoaded.
 */
#nullable enable
using System.Windows;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class LoadedExtensions
{
    public static readonly DependencyProperty TrackIsLoadedInViewProperty = DependencyProperty.RegisterAttached("TrackIsLoadedInView", typeof(bool), typeof(LoadedExtensions), new FrameworkPropertyMetadata(false, OnTrackLoadedInViewChanged));
    public static void SetTrackIsLoadedInView(UIElement element, bool value) => element.SetValue(TrackIsLoadedInViewProperty, value);
    public static bool GetTrackIsLoadedInView(UIElement element) => (bool)element.GetValue(TrackIsLoadedInViewProperty);

    /// <summary>
    /// Inherits passes the value down the element tree, so descendants also raise the change
    /// callback; only those with tracking switched on notify their DataContext.
    /// </summary>
    public static readonly DependencyProperty IsLoadedInViewProperty = DependencyProperty.RegisterAttached("IsLoadedInView", typeof(bool), typeof(LoadedExtensions), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, OnIsLoadedInViewChanged));
    public static void SetIsLoadedInView(UIElement element, bool value) => element.SetValue(IsLoadedInViewProperty, value);
    public static bool GetIsLoadedInView(UIElement element) => (bool)element.GetValue(IsLoadedInViewProperty);

    private static void OnTrackLoadedInViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;

        // Handlers are removed before being re-added, so repeated toggles keep at most one
        // subscription each.
        fe.Unloaded -= TrackedPropertyChanged;
        fe.Loaded -= TrackedPropertyChanged;
        fe.IsVisibleChanged -= TrackedPropertyChanged;

        if ((bool)e.NewValue)
        {
            fe.Unloaded += TrackedPropertyChanged;
            fe.Loaded += TrackedPropertyChanged;
            fe.IsVisibleChanged += TrackedPropertyChanged;
        }
        // This runs for both true and false, so the current state is captured immediately.
        UpdateIsLoaded(fe);
    }

    /// <summary>
    /// Two overloads are needed because Loaded and Unloaded use RoutedEventHandler, while
    /// IsVisibleChanged uses a different delegate signature.
    /// </summary>
    private static void TrackedPropertyChanged(object sender, RoutedEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        UpdateIsLoaded(fe);
    }
    private static void TrackedPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not FrameworkElement fe) return;
        UpdateIsLoaded(fe);
    }

    private static void UpdateIsLoaded(FrameworkElement fe)
    {
        // For example, an element that is loaded but Collapsed has IsVisible false, so the value
        // becomes false and the view model gets OnUnloadedInView. Setting a local value also
        // replaces any value inherited from an ancestor for this element.
        SetIsLoadedInView(fe, fe.IsLoaded && fe.IsVisible);
    }

    /// <summary>
    /// The callback runs only when the value actually changes, so repeated events with the same
    /// state do not call the view model again.
    /// </summary>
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
        if (element is null) return;
        // Inheritance fires the callback on untracked elements too; this check limits
        // notifications to tracked ones.
        if (!GetTrackIsLoadedInView(element)) return;

        if (element.DataContext is ITrackIsLoaded tracked)
        {
            if (GetIsLoadedInView(element))
            {
                tracked.OnLoadedInView();
            }
            else
            {
                tracked.OnUnloadedInView();
            }
        }
    }
}

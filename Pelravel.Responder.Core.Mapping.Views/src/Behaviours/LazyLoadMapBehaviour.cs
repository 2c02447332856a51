/*
 * Makes a MapView visible only once its direct parent element is both loaded and visible, so the
 * map is expected to start out hidden. Attaching hooks the parent's Loaded and IsVisibleChanged
 * events and makes one immediate attempt. Each event retries, and the map is shown the first time
 * all the conditions hold.
 */
using System.Windows;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Xaml.Behaviors;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.Views.Behaviours
{
    public class LazyLoadMapBehaviour : Behavior<MapView>
    {
        private FrameworkElement _parent;

        protected override void OnAttached()
        {
            base.OnAttached();
            // Clears any handlers left from an earlier attach before taking the current parent.
            UnHookParent();
            HookParent();
            TryInitialiseMap();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            UnHookParent();
        }

        private void HookParent()
        {
            // Only the direct logical parent is watched. If the map has no FrameworkElement
            // parent, nothing is hooked and this behaviour never reveals the map.
            this._parent = AssociatedObject.Parent as FrameworkElement;

            if (_parent == null)
            {
                return;
            }

            _parent.Loaded += ParentOnLoaded;
            _parent.IsVisibleChanged += ParentOnIsVisibleChanged;
        }

        private void UnHookParent()
        {
            if (_parent == null)
            {
                return;
            }

            _parent.Loaded -= ParentOnLoaded;
            _parent.IsVisibleChanged -= ParentOnIsVisibleChanged;
        }

        private void ParentOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TryInitialiseMap();
        }

        private void ParentOnLoaded(object sender, RoutedEventArgs e)
        {
            TryInitialiseMap();
        }

        private void TryInitialiseMap()
        {
            // Once the map is visible there is nothing left to do, so events that arrive after the
            // reveal are no-ops.
            if(AssociatedObject == null || AssociatedObject.Visibility == Visibility.Visible)
            {
                return;
            }

            var parent = _parent;
            if(parent == null || !parent.IsLoaded || !parent.IsVisible)
            {
                return;
            }

            InitialiseMapAsync();            
        }

        private async Task InitialiseMapAsync()
        {
            // Yielding moves the visibility change to a later turn of the dispatcher instead of
            // making it inside the event handler.
            await Task.Yield(); //Just give a split second for everything to settleS
            AssociatedObject.Visibility = Visibility.Visible;
        }
    }
}

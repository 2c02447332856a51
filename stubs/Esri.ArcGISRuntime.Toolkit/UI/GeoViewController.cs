/*
 * Stand-in for the ArcGIS Runtime toolkit, which no package serves here: a controller that a view
 * model hands to a map view through the GeoViewController attached property. Setting the property
 * on a view detaches the view from the controller it had and attaches it to the new one, through
 * OnGeoViewDetached and OnGeoViewAttached.
 */
using System.Windows;
using Esri.ArcGISRuntime.UI.Controls;

namespace Esri.ArcGISRuntime.Toolkit.UI;

public class GeoViewController
{
    public static readonly DependencyProperty GeoViewControllerProperty = DependencyProperty.RegisterAttached(
        "GeoViewController", typeof(GeoViewController), typeof(GeoViewController),
        new PropertyMetadata(null, OnGeoViewControllerChanged));

    public static GeoViewController? GetGeoViewController(DependencyObject geoView) =>
        (GeoViewController?)geoView.GetValue(GeoViewControllerProperty);

    public static void SetGeoViewController(DependencyObject geoView, GeoViewController? controller) =>
        geoView.SetValue(GeoViewControllerProperty, controller);

    protected virtual void OnGeoViewAttached(GeoView geoView)
    {
    }

    protected virtual void OnGeoViewDetached(GeoView geoView)
    {
    }

    private static void OnGeoViewControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not GeoView geoView)
        {
            return;
        }

        (e.OldValue as GeoViewController)?.OnGeoViewDetached(geoView);
        (e.NewValue as GeoViewController)?.OnGeoViewAttached(geoView);
    }
}

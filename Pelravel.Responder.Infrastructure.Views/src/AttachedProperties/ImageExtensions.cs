/*
 * Supplies a nullable ImageLayoutOrientation as an attached property. Changing it invalidates the
 * parent's arrange pass and the element's rendering, so layout runs again with the new value.
 */
using Pelravel.Responder.Infrastructure.Views.Controls.Panels;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;
/// <summary>
/// Provides attached properties for configuring image layout orientation.
/// </summary>
public static class ImageExtensions
{
    #region Orientation Property

    /// <summary>
    /// Identifies the Orientation attached property.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty =
        DependencyProperty.RegisterAttached(
            "Orientation",
            typeof(ImageLayoutOrientation?),
            typeof(ImageExtensions),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsParentArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Sets the orientation for an element’s visual layout.
    /// </summary>
    public static void SetOrientation(DependencyObject element, ImageLayoutOrientation value)
    {
        // The setter takes a non-nullable orientation, so it always stores an actual value; null
        // remains only as the unset default.
        element.SetValue(OrientationProperty, value);
    }

    /// <summary>
    /// Gets the orientation for an element’s visual layout.
    /// </summary>
    public static ImageLayoutOrientation? GetOrientation(DependencyObject element)
    {
        // Returns null when the property was never set on the element, which lets callers tell an
        // unset element from one with any orientation.
        return (ImageLayoutOrientation?)element.GetValue(OrientationProperty);
    }

    #endregion
}

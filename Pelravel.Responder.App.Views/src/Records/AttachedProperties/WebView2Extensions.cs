/*
 * Lets XAML attach a content renderer and a light or dark preference to a WebView2 control, and
 * applies each as soon as the control's CoreWebView2 exists. Each property's change callback
 * applies the value at once if the core has already been created. Otherwise it subscribes a
 * handler to CoreWebView2InitializationCompleted, and that handler unsubscribes itself before
 * applying the value. The apply step reads the property's current value from the element rather
 * than the value carried by the change event, so the last value set before initialization is the
 * one used.
 */
using System.Windows;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Pelravel.Responder.App.Views.Records.AttachedProperties
{
    /// <summary>
    /// Defines the data source to be applied once the WV2 component has been initialized.
    /// </summary>
    public static class WebView2Extensions
    {
        /// <summary>
        /// The default is null, which RenderHtml treats as nothing to render; the callback runs on
        /// every change, so assigning a new renderer to an initialized view renders again.
        /// </summary>
        public static readonly DependencyProperty RendererProperty = DependencyProperty.RegisterAttached(
                "Renderer",
                typeof(IWebContentRenderer),
                typeof(WebView2Extensions),
                new FrameworkPropertyMetadata(null, OnRendererChanged)
        );

        public static void SetRenderer(UIElement element, IWebContentRenderer value)
            => element.SetValue(RendererProperty, value);

        public static IWebContentRenderer GetRenderer(UIElement element)
            => (IWebContentRenderer)element.GetValue(RendererProperty);

        private static void OnRendererChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property can be set on any UIElement, but only WebView2 controls react; on other
            // elements the value is just stored.
            if (d is not IWebView2 webView2)
                return;

            // If already initialized, load content immediately
            if (webView2.CoreWebView2 != null)
            {
                RenderHtml(webView2);
                return;
            }

            // Otherwise, wait for initialization to complete
            webView2.CoreWebView2InitializationCompleted += OnWebViewInitialized_Renderer;
        }

        private static void OnWebViewInitialized_Renderer(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (sender is IWebView2 webView2)
            {
                // Detaching before applying keeps the handler one-shot, so later completion events
                // on this control do not call back into here.
                webView2.CoreWebView2InitializationCompleted -= OnWebViewInitialized_Renderer;
                RenderHtml(webView2);
            }
        }

        private static void RenderHtml(IWebView2 webView)
        {
            // The cast relies on the IWebView2 also being a UIElement, as the WPF WebView2 control
            // is, so the attached value can be read back.
            var renderer = GetRenderer((UIElement)webView);
            // The core can still be null here because the initialization-completed event is also
            // raised when initialization fails.
            if (webView.CoreWebView2 is not null && renderer is not null)
                renderer.RenderAsync(webView.CoreWebView2);
        }

        /// <summary>
        /// Defines the preferred color scheme to be applied once the WV2 component has been initialized.
        /// </summary>
        public static readonly DependencyProperty IsLightModeSelectedProperty = DependencyProperty.RegisterAttached(
                "IsLightModeSelected",
                typeof(bool?),
                typeof(WebView2Extensions),
                new FrameworkPropertyMetadata(null, OnIsLightModeSelectedChanged)
        );

        public static void SetIsLightModeSelected(UIElement element, bool? value)
            => element.SetValue(IsLightModeSelectedProperty, value);

        public static bool? GetIsLightModeSelected(UIElement element)
            => (bool?)element.GetValue(IsLightModeSelectedProperty);

        private static void OnIsLightModeSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not IWebView2 webView2)
                return;
                
            // If already initialized, apply the color scheme immediately
            if (webView2.CoreWebView2 != null)
            {
                ToggleLightDarkMode(webView2);
                return;
            }

            // Otherwise, wait for initialization to complete
            webView2.CoreWebView2InitializationCompleted += OnWebViewInitialized_LightAndDarkMode;
        }

        private static void OnWebViewInitialized_LightAndDarkMode(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (sender is IWebView2 webView2)
            {
                webView2.CoreWebView2InitializationCompleted -= OnWebViewInitialized_LightAndDarkMode;
                ToggleLightDarkMode(webView2);
            }
        }

        private static void ToggleLightDarkMode(IWebView2 webView)
        {
            // A null preference, which is the default, leaves the profile's color scheme
            // untouched, so clearing the property does not reset it.
            var isLightModeSelected = GetIsLightModeSelected((UIElement)webView);
            if (webView.CoreWebView2 is not null && isLightModeSelected.HasValue)
            {
                // The scheme is set on the profile, not on this single view, so it applies to
                // every WebView2 sharing that profile; true gives Light and false gives Dark.
                webView.CoreWebView2.Profile.PreferredColorScheme = isLightModeSelected.Value 
                    ? CoreWebView2PreferredColorScheme.Light
                    : CoreWebView2PreferredColorScheme.Dark;
            }
        }
    }
}
